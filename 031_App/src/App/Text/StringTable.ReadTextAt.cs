/*
 * Turns fixed slices of one shared byte array into strings. Every method passes the static
 * encodedBytes array, a constant byte offset and a constant byte count to textEncoding.GetString,
 * and returns the decoded text. The method names repeat the offset and count passed in. The count
 * is in bytes, so the number of characters returned depends on textEncoding. No method keeps state
 * or caches a result, so each call decodes again. Many methods read identical, overlapping or
 * back-to-back ranges, so one run of bytes can feed several strings.
 */
namespace App.Text
{
	internal sealed partial class StringTable
	{
		/// <summary>
		/// Reads 12 bytes starting at 90576, which is encodedBytes[90576] through
		/// encodedBytes[90587]. The result's character count depends on textEncoding and need not
		/// be 12.
		/// </summary>
		internal static string ReadTextAt90576Len12()
		{
			// A null encodedBytes makes Encoding.GetString throw ArgumentNullException, and a null
			// textEncoding throws NullReferenceException at the member call. Both static fields
			// have to be assigned before any method here first runs.
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 90576, 12);
		}

		/// <summary>
		/// Reads 46 bytes from 67444, so encodedBytes must hold at least 67490 bytes (67444 + 46).
		/// With fewer, GetString throws ArgumentOutOfRangeException rather than returning a shorter
		/// string.
		/// </summary>
		internal static string ReadTextAt67444Len46()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 67444, 46);
		}

		/// <summary>
		/// Covers bytes 976 through 1019. ReadTextAt1020Len8 starts at 1020, exactly where this
		/// range stops, so the two strings sit back to back and share no byte. Raising this count
		/// above 44 would make them overlap.
		/// </summary>
		internal static string ReadTextAt976Len44()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 976, 44);
		}

		/// <summary>
		/// Offset 188 is the lowest start of any method in this file, so bytes 0 through 187 of
		/// encodedBytes are read by none of these methods.
		/// </summary>
		internal static string ReadTextAt188Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 188, 30);
		}

		/// <summary>
		/// Ends at byte 298761 (298732 + 30 - 1), the highest end reached in this file. For this
		/// call alone, encodedBytes must be at least 298762 bytes long or it throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		internal static string ReadTextAt298732Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 298732, 30);
		}

		/// <summary>
		/// Decodes bytes 298150 through 298167. The order of the methods does not follow the
		/// offsets, since this one comes after 298732 and before 297796. Reordering methods
		/// therefore changes no result.
		/// </summary>
		internal static string ReadTextAt298150Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 298150, 18);
		}

		/// <summary>
		/// Reads 22 bytes from 297796, ending at 297817. Nothing else in this file touches that
		/// span, so editing those bytes affects only this string.
		/// </summary>
		internal static string ReadTextAt297796Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 297796, 22);
		}

		/// <summary>
		/// Takes 32 bytes, 297522 through 297553, and stops short of 297796 where the previous
		/// method's range begins.
		/// </summary>
		internal static string ReadTextAt297522Len32()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 297522, 32);
		}

		/// <summary>
		/// Another 32-byte read, from 296986 to 297017. Two methods with equal counts still decode
		/// independently, because only the offset decides which bytes are used.
		/// </summary>
		internal static string ReadTextAt296986Len32()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 296986, 32);
		}

		/// <summary>
		/// Reads 34 bytes at 296512, ending at 296545. Its span lies after ReadTextAt296218Len32,
		/// which ends at 296249, and does not overlap it.
		/// </summary>
		internal static string ReadTextAt296512Len34()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 296512, 34);
		}

		/// <summary>
		/// Reads bytes 99206 through 99229. Its position among methods near 295000 to 298000 has no
		/// effect, because each method carries its own offset and count.
		/// </summary>
		internal static string ReadTextAt99206Len24()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 99206, 24);
		}

		/// <summary>
		/// A 14-byte read at 295372, covering 295372 through 295385.
		/// </summary>
		internal static string ReadTextAt295372Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 295372, 14);
		}

		internal static string ReadTextAt295292Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 295292, 30);
		}

		/// <summary>
		/// Reads 38 bytes from 294838. If a range boundary cut through a multi-byte character,
		/// textEncoding's DecoderFallback would decide whether a replacement character appears or
		/// DecoderFallbackException is thrown.
		/// </summary>
		internal static string ReadTextAt294838Len38()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 294838, 38);
		}

		internal static string ReadTextAt294262Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 294262, 30);
		}

		/// <summary>
		/// Shares its start with ReadTextAt224552Len16. This call decodes bytes 224552 to 224559,
		/// the first 8 of the 16 that method reads, so editing those bytes changes both strings.
		/// </summary>
		internal static string ReadTextAt224552Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 224552, 8);
		}

		internal static string ReadTextAt293436Len34()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 293436, 34);
		}

		/// <summary>
		/// Reads 26 bytes from 95982, which is bytes 95982 through 96007.
		/// </summary>
		internal static string ReadTextAt95982Len26()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 95982, 26);
		}

		internal static string ReadTextAt292550Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 292550, 30);
		}

		internal static string ReadTextAt292162Len34()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 292162, 34);
		}

		/// <summary>
		/// Ends at byte 291337 (291306 + 32 - 1). ReadTextAt291338Len42 begins at 291338, so the
		/// two ranges are adjacent and share no byte.
		/// </summary>
		internal static string ReadTextAt291306Len32()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 291306, 32);
		}

		/// <summary>
		/// Has the same start as ReadTextAt274096Len40. This call uses 30 bytes (274096 to 274125)
		/// and that method uses 40, so this text comes from the first 30 of those 40 bytes.
		/// </summary>
		internal static string ReadTextAt274096Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 274096, 30);
		}

		internal static string ReadTextAt289730Len24()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 289730, 24);
		}

		/// <summary>
		/// A 6-byte read at 13422, covering 13422 through 13427.
		/// </summary>
		internal static string ReadTextAt13422Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 13422, 6);
		}

		internal static string ReadTextAt55272Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 55272, 22);
		}

		/// <summary>
		/// Four bytes is the smallest count in this file. Reads of this size appear at 596, 606,
		/// 1256, 2892, 2896, 2920, 2996 and five offsets between 63110 and 63404.
		/// </summary>
		internal static string ReadTextAt2920Len4()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 2920, 4);
		}

		internal static string ReadTextAt2996Len4()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 2996, 4);
		}

		/// <summary>
		/// Reads 606 to 609. ReadTextAt596Len4 ends at 599, so bytes 600 to 605 between them are
		/// read by neither method.
		/// </summary>
		internal static string ReadTextAt606Len4()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 606, 4);
		}

		internal static string ReadTextAt596Len4()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 596, 4);
		}

		/// <summary>
		/// Covers 2896 to 2899, directly after ReadTextAt2892Len4, which covers 2892 to 2895. The
		/// two 4-byte slices touch without overlapping.
		/// </summary>
		internal static string ReadTextAt2896Len4()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 2896, 4);
		}

		internal static string ReadTextAt2892Len4()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 2892, 4);
		}

		/// <summary>
		/// Reads 10 bytes from 3254, ending at 3263.
		/// </summary>
		internal static string ReadTextAt3254Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 3254, 10);
		}

		internal static string ReadTextAt265934Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 265934, 22);
		}

		/// <summary>
		/// Reads 225678 through 225699. ReadTextAt225724Len10 begins 24 bytes later, so the two are
		/// separate.
		/// </summary>
		internal static string ReadTextAt225678Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 225678, 22);
		}

		internal static string ReadTextAt287746Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 287746, 22);
		}

		/// <summary>
		/// Decodes 48 bytes starting at 287392. The result's length in characters follows from
		/// textEncoding, not from this byte count.
		/// </summary>
		internal static string ReadTextAt287392Len48()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 287392, 48);
		}

		internal static string ReadTextAt286596Len42()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 286596, 42);
		}

		internal static string ReadTextAt285968Len42()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 285968, 42);
		}

		/// <summary>
		/// Another 48-byte read, covering 285020 through 285067.
		/// </summary>
		internal static string ReadTextAt285020Len48()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 285020, 48);
		}

		internal static string ReadTextAt284174Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 284174, 30);
		}

		internal static string ReadTextAt283420Len26()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 283420, 26);
		}

		/// <summary>
		/// Reads 26 bytes from 9988, which is bytes 9988 through 10013.
		/// </summary>
		internal static string ReadTextAt9988Len26()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 9988, 26);
		}

		internal static string ReadTextAt282472Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 282472, 20);
		}

		internal static string ReadTextAt278578Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 278578, 18);
		}

		internal static string ReadTextAt278266Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 278266, 20);
		}

		internal static string ReadTextAt277932Len28()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 277932, 28);
		}

		internal static string ReadTextAt277456Len24()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 277456, 24);
		}

		/// <summary>
		/// Decodes bytes 38292 through 38315.
		/// </summary>
		internal static string ReadTextAt38292Len24()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 38292, 24);
		}

		internal static string ReadTextAt276858Len32()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 276858, 32);
		}

		/// <summary>
		/// Covers bytes 291338 through 291379, starting at the first byte after
		/// ReadTextAt291306Len32.
		/// </summary>
		internal static string ReadTextAt291338Len42()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 291338, 42);
		}

		internal static string ReadTextAt213730Len32()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 213730, 32);
		}

		internal static string ReadTextAt275176Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 275176, 22);
		}

		internal static string ReadTextAt50090Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 50090, 16);
		}

		internal static string ReadTextAt41648Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 41648, 18);
		}

		internal static string ReadTextAt114622Len48()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 114622, 48);
		}

		/// <summary>
		/// This is the 40-byte read at the start shared with ReadTextAt274096Len30. Bytes 274126 to
		/// 274135 feed only this method in this file, while the first 30 feed both.
		/// </summary>
		internal static string ReadTextAt274096Len40()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 274096, 40);
		}

		internal static string ReadTextAt251506Len26()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 251506, 26);
		}

		internal static string ReadTextAt203916Len24()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 203916, 24);
		}

		internal static string ReadTextAt157822Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 157822, 22);
		}

		internal static string ReadTextAt117048Len24()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 117048, 24);
		}

		/// <summary>
		/// Reads 28 bytes at 271968, which is bytes 271968 through 271995.
		/// </summary>
		internal static string ReadTextAt271968Len28()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 271968, 28);
		}

		internal static string ReadTextAt108542Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 108542, 22);
		}

		internal static string ReadTextAt271318Len24()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 271318, 24);
		}

		internal static string ReadTextAt270348Len26()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 270348, 26);
		}

		internal static string ReadTextAt183074Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 183074, 18);
		}

		internal static string ReadTextAt147454Len28()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 147454, 28);
		}

		/// <summary>
		/// Decodes 12 bytes from 269054, ending at 269065.
		/// </summary>
		internal static string ReadTextAt269054Len12()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 269054, 12);
		}

		internal static string ReadTextAt268864Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 268864, 22);
		}

		internal static string ReadTextAt268266Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 268266, 16);
		}

		internal static string ReadTextAt268094Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 268094, 22);
		}

		internal static string ReadTextAt267614Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 267614, 16);
		}

		/// <summary>
		/// The 36-byte read at 215840, covering 215840 to 215875. ReadTextAt215840Len30 uses the
		/// first 30 of these bytes, so both strings change if bytes 215840 to 215869 change.
		/// </summary>
		internal static string ReadTextAt215840Len36()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 215840, 36);
		}

		/// <summary>
		/// The 30-byte read at 215840, ending at 215869. ReadTextAt215830Len10 ends at 215839, so
		/// that range and this one meet with no gap.
		/// </summary>
		internal static string ReadTextAt215840Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 215840, 30);
		}

		internal static string ReadTextAt266770Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 266770, 22);
		}

		internal static string ReadTextAt266514Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 266514, 30);
		}

		/// <summary>
		/// Reads 32 bytes from 296218, ending at 296249.
		/// </summary>
		internal static string ReadTextAt296218Len32()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 296218, 32);
		}

		internal static string ReadTextAt265690Len34()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 265690, 34);
		}

		internal static string ReadTextAt83142Len28()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 83142, 28);
		}

		internal static string ReadTextAt264706Len36()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 264706, 36);
		}

		internal static string ReadTextAt264200Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 264200, 30);
		}

		internal static string ReadTextAt263514Len38()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 263514, 38);
		}

		internal static string ReadTextAt262628Len36()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 262628, 36);
		}

		internal static string ReadTextAt163692Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 163692, 30);
		}

		/// <summary>
		/// A 6-byte read at 4326, covering 4326 through 4331.
		/// </summary>
		internal static string ReadTextAt4326Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 4326, 6);
		}

		internal static string ReadTextAt11322Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 11322, 6);
		}

		internal static string ReadTextAt76142Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 76142, 8);
		}

		internal static string ReadTextAt49216Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 49216, 14);
		}

		/// <summary>
		/// Begins at 1020, the byte right after ReadTextAt976Len44 ends, and covers 1020 to 1027.
		/// </summary>
		internal static string ReadTextAt1020Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 1020, 8);
		}

		internal static string ReadTextAt124562Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 124562, 10);
		}

		internal static string ReadTextAt205892Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 205892, 16);
		}

		internal static string ReadTextAt43874Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 43874, 14);
		}

		/// <summary>
		/// Reads 8 bytes at 1204, ending at 1211, clear of the range 1254 to 1263 used by
		/// ReadTextAt1254Len10.
		/// </summary>
		internal static string ReadTextAt1204Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 1204, 8);
		}

		/// <summary>
		/// Covers 196972 through 196991. ReadTextAt196992Len68 starts at the very next byte,
		/// 196992.
		/// </summary>
		internal static string ReadTextAt196972Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 196972, 20);
		}

		/// <summary>
		/// Reads 253972 through 253987. ReadTextAt253988Len28 picks up at 253988, so the two ranges
		/// are contiguous.
		/// </summary>
		internal static string ReadTextAt253972Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 253972, 16);
		}

		/// <summary>
		/// The 16-byte read at 92194. ReadTextAt92194Len18 reads the same 16 bytes plus 92210 and
		/// 92211.
		/// </summary>
		internal static string ReadTextAt92194Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 92194, 16);
		}

		/// <summary>
		/// Reads 60 bytes from 97482, covering 97482 through 97541.
		/// </summary>
		internal static string ReadTextAt97482Len60()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 97482, 60);
		}

		/// <summary>
		/// The 8-byte read at 241636, covering 241636 to 241643. These are the first 8 of the 14
		/// bytes read by ReadTextAt241636Len14.
		/// </summary>
		internal static string ReadTextAt241636Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 241636, 8);
		}

		internal static string ReadTextAt252312Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 252312, 20);
		}

		internal static string ReadTextAt101534Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 101534, 8);
		}

		internal static string ReadTextAt140956Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 140956, 6);
		}

		internal static string ReadTextAt251552Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 251552, 14);
		}

		internal static string ReadTextAt31228Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 31228, 8);
		}

		internal static string ReadTextAt251184Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 251184, 8);
		}

		internal static string ReadTextAt251120Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 251120, 14);
		}

		internal static string ReadTextAt250812Len12()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 250812, 12);
		}

		internal static string ReadTextAt37650Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 37650, 10);
		}

		internal static string ReadTextAt3570Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 3570, 6);
		}

		internal static string ReadTextAt126398Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 126398, 10);
		}

		internal static string ReadTextAt250086Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 250086, 8);
		}

		/// <summary>
		/// Lies wholly inside the 86-byte range of ReadTextAt240518Len86. It starts 64 bytes into
		/// that range (240582 - 240518) and ends at 240601, which is within 240603.
		/// </summary>
		internal static string ReadTextAt240582Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 240582, 20);
		}

		/// <summary>
		/// Reads 86 bytes, 240518 through 240603, which contains the whole 20-byte range of
		/// ReadTextAt240582Len20.
		/// </summary>
		internal static string ReadTextAt240518Len86()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 240518, 86);
		}

		internal static string ReadTextAt248396Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 248396, 10);
		}

		internal static string ReadTextAt45964Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 45964, 8);
		}

		/// <summary>
		/// Decodes 74 bytes starting at 248030, ending at 248103.
		/// </summary>
		internal static string ReadTextAt248030Len74()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 248030, 74);
		}

		internal static string ReadTextAt246662Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 246662, 10);
		}

		internal static string ReadTextAt195922Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 195922, 16);
		}

		internal static string ReadTextAt246258Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 246258, 20);
		}

		internal static string ReadTextAt126420Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 126420, 16);
		}

		internal static string ReadTextAt245888Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 245888, 16);
		}

		internal static string ReadTextAt245446Len26()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 245446, 26);
		}

		internal static string ReadTextAt101070Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 101070, 18);
		}

		internal static string ReadTextAt244692Len24()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 244692, 24);
		}

		internal static string ReadTextAt232670Len28()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 232670, 28);
		}

		internal static string ReadTextAt243356Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 243356, 18);
		}

		/// <summary>
		/// Reads 68 bytes from 146756, ending at 146823.
		/// </summary>
		internal static string ReadTextAt146756Len68()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 146756, 68);
		}

		/// <summary>
		/// The 14-byte read at 241636, ending at 241649. Its first 8 bytes are the ones
		/// ReadTextAt241636Len8 decodes.
		/// </summary>
		internal static string ReadTextAt241636Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 241636, 14);
		}

		internal static string ReadTextAt70602Len12()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 70602, 12);
		}

		/// <summary>
		/// Covers 1254 through 1263. ReadTextAt1256Len4 reads bytes 1256 to 1259, which sit inside
		/// this range at relative position 2.
		/// </summary>
		internal static string ReadTextAt1254Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 1254, 10);
		}

		internal static string ReadTextAt6508Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 6508, 8);
		}

		internal static string ReadTextAt47928Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 47928, 10);
		}

		internal static string ReadTextAt224440Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 224440, 10);
		}

		internal static string ReadTextAt211902Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 211902, 18);
		}

		internal static string ReadTextAt177226Len26()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 177226, 26);
		}

		/// <summary>
		/// At 96 bytes this is the largest count in the file. It reads 239676 through 239771, so
		/// the array must reach at least 239772 bytes.
		/// </summary>
		internal static string ReadTextAt239676Len96()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 239676, 96);
		}

		internal static string ReadTextAt237516Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 237516, 10);
		}

		internal static string ReadTextAt5604Len12()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 5604, 12);
		}

		internal static string ReadTextAt236972Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 236972, 20);
		}

		internal static string ReadTextAt106914Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 106914, 20);
		}

		internal static string ReadTextAt135888Len26()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 135888, 26);
		}

		internal static string ReadTextAt57568Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 57568, 8);
		}

		/// <summary>
		/// Covers 235416 through 235437. That span is inside ReadTextAt235348Len92's range and
		/// begins 68 bytes into it.
		/// </summary>
		internal static string ReadTextAt235416Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 235416, 22);
		}

		/// <summary>
		/// Reads 92 bytes, 235348 through 235439, enclosing ReadTextAt235416Len22's bytes, so
		/// changes there affect both results.
		/// </summary>
		internal static string ReadTextAt235348Len92()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 235348, 92);
		}

		internal static string ReadTextAt233738Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 233738, 10);
		}

		internal static string ReadTextAt233616Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 233616, 20);
		}

		internal static string ReadTextAt233422Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 233422, 18);
		}

		internal static string ReadTextAt232808Len28()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 232808, 28);
		}

		internal static string ReadTextAt232424Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 232424, 30);
		}

		internal static string ReadTextAt25950Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 25950, 14);
		}

		internal static string ReadTextAt231664Len28()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 231664, 28);
		}

		internal static string ReadTextAt231348Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 231348, 16);
		}

		internal static string ReadTextAt231102Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 231102, 16);
		}

		/// <summary>
		/// Decodes 84 bytes from 230882, ending at 230965.
		/// </summary>
		internal static string ReadTextAt230882Len84()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 230882, 84);
		}

		internal static string ReadTextAt229122Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 229122, 10);
		}

		internal static string ReadTextAt228912Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 228912, 16);
		}

		internal static string ReadTextAt122834Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 122834, 10);
		}

		internal static string ReadTextAt228622Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 228622, 20);
		}

		internal static string ReadTextAt228306Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 228306, 16);
		}

		internal static string ReadTextAt24268Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 24268, 14);
		}

		internal static string ReadTextAt16122Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 16122, 6);
		}

		/// <summary>
		/// Reads 76 bytes at 227240, covering 227240 through 227315.
		/// </summary>
		internal static string ReadTextAt227240Len76()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 227240, 76);
		}

		internal static string ReadTextAt225966Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 225966, 10);
		}

		/// <summary>
		/// Reads 1256 to 1259, which lie inside ReadTextAt1254Len10's range of 1254 to 1263.
		/// </summary>
		internal static string ReadTextAt1256Len4()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 1256, 4);
		}

		internal static string ReadTextAt1282Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 1282, 6);
		}

		internal static string ReadTextAt225724Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 225724, 10);
		}

		internal static string ReadTextAt225444Len12()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 225444, 12);
		}

		/// <summary>
		/// Ends at 63035, the same last byte as ReadTextAt63014Len22 (63014 + 22 - 1). This range
		/// is the final 8 bytes of that one.
		/// </summary>
		internal static string ReadTextAt63028Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 63028, 8);
		}

		internal static string ReadTextAt7376Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 7376, 16);
		}

		internal static string ReadTextAt224968Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 224968, 20);
		}

		/// <summary>
		/// The 16-byte read at 224552, ending at 224567. ReadTextAt224552Len8 shares its first 8
		/// bytes.
		/// </summary>
		internal static string ReadTextAt224552Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 224552, 16);
		}

		internal static string ReadTextAt224342Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 224342, 14);
		}

		internal static string ReadTextAt98016Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 98016, 8);
		}

		internal static string ReadTextAt62600Len12()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 62600, 12);
		}

		internal static string ReadTextAt223510Len28()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 223510, 28);
		}

		/// <summary>
		/// Reads 45536 through 45551. ReadTextAt45530Len22 ends on the same byte, 45551, so these
		/// 16 bytes are its tail.
		/// </summary>
		internal static string ReadTextAt45536Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 45536, 16);
		}

		internal static string ReadTextAt40252Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 40252, 8);
		}

		/// <summary>
		/// The 10-byte read at 56754. ReadTextAt56754Len18 covers the same bytes and 8 more, up to
		/// 56771.
		/// </summary>
		internal static string ReadTextAt56754Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 56754, 10);
		}

		internal static string ReadTextAt222872Len34()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 222872, 34);
		}

		internal static string ReadTextAt222228Len36()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 222228, 36);
		}

		internal static string ReadTextAt221646Len26()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 221646, 26);
		}

		internal static string ReadTextAt220892Len36()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 220892, 36);
		}

		internal static string ReadTextAt220314Len12()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 220314, 12);
		}

		/// <summary>
		/// Covers 74508 through 74525. ReadTextAt74508Len26 reads these 18 bytes and continues to
		/// 74533.
		/// </summary>
		internal static string ReadTextAt74508Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 74508, 18);
		}

		internal static string ReadTextAt241600Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 241600, 16);
		}

		internal static string ReadTextAt132714Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 132714, 14);
		}

		internal static string ReadTextAt219044Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 219044, 16);
		}

		internal static string ReadTextAt69296Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 69296, 14);
		}

		/// <summary>
		/// Reads 64850 to 64855, the last 6 of the 12 bytes read by ReadTextAt64844Len12.
		/// </summary>
		internal static string ReadTextAt64850Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 64850, 6);
		}

		/// <summary>
		/// The 8-byte read at 61944. ReadTextAt61944Len22 starts at the same byte and extends to
		/// 61965.
		/// </summary>
		internal static string ReadTextAt61944Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 61944, 8);
		}

		internal static string ReadTextAt217924Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 217924, 10);
		}

		internal static string ReadTextAt67378Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 67378, 10);
		}

		/// <summary>
		/// Covers 71800 through 71809. ReadTextAt71778Len32 also ends at 71809, so this range is
		/// its final 10 bytes.
		/// </summary>
		internal static string ReadTextAt71800Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 71800, 10);
		}

		internal static string ReadTextAt21246Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 21246, 8);
		}

		/// <summary>
		/// Reads 198996 to 199005, the first 10 bytes of the 22 read by ReadTextAt198996Len22.
		/// </summary>
		internal static string ReadTextAt198996Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 198996, 10);
		}

		internal static string ReadTextAt216810Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 216810, 14);
		}

		internal static string ReadTextAt216638Len24()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 216638, 24);
		}

		internal static string ReadTextAt216296Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 216296, 22);
		}

		/// <summary>
		/// Reads 215830 through 215839, ending one byte before 215840, where ReadTextAt215840Len30
		/// and ReadTextAt215840Len36 begin.
		/// </summary>
		internal static string ReadTextAt215830Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 215830, 10);
		}

		internal static string ReadTextAt215684Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 215684, 10);
		}

		/// <summary>
		/// The 10-byte read at 42340. ReadTextAt42340Len30 decodes these bytes and 20 more, up to
		/// 42369.
		/// </summary>
		internal static string ReadTextAt42340Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 42340, 10);
		}

		internal static string ReadTextAt215244Len12()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 215244, 12);
		}

		internal static string ReadTextAt215088Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 215088, 30);
		}

		internal static string ReadTextAt214438Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 214438, 14);
		}

		internal static string ReadTextAt96548Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 96548, 8);
		}

		/// <summary>
		/// Reads 82110 through 82115. ReadTextAt82110Len10 covers the same start and runs to 82119.
		/// </summary>
		internal static string ReadTextAt82110Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 82110, 6);
		}

		/// <summary>
		/// Covers 74152 through 74167. This ends on the same byte as ReadTextAt74146Len22, which
		/// starts 6 bytes earlier.
		/// </summary>
		internal static string ReadTextAt74152Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 74152, 16);
		}

		internal static string ReadTextAt213592Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 213592, 18);
		}

		internal static string ReadTextAt213320Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 213320, 20);
		}

		internal static string ReadTextAt213180Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 213180, 20);
		}

		internal static string ReadTextAt212772Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 212772, 20);
		}

		internal static string ReadTextAt212384Len32()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 212384, 32);
		}

		internal static string ReadTextAt211790Len38()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 211790, 38);
		}

		internal static string ReadTextAt211128Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 211128, 20);
		}

		internal static string ReadTextAt210840Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 210840, 20);
		}

		internal static string ReadTextAt210420Len32()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 210420, 32);
		}

		internal static string ReadTextAt210058Len38()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 210058, 38);
		}

		internal static string ReadTextAt209192Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 209192, 20);
		}

		internal static string ReadTextAt209088Len26()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 209088, 26);
		}

		internal static string ReadTextAt208734Len32()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 208734, 32);
		}

		internal static string ReadTextAt208176Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 208176, 18);
		}

		internal static string ReadTextAt208044Len52()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 208044, 52);
		}

		/// <summary>
		/// Reads 82 bytes from 256564, ending at 256645.
		/// </summary>
		internal static string ReadTextAt256564Len82()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 256564, 82);
		}

		internal static string ReadTextAt91778Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 91778, 10);
		}

		/// <summary>
		/// Decodes 70 bytes at 202780, covering 202780 through 202849.
		/// </summary>
		internal static string ReadTextAt202780Len70()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 202780, 70);
		}

		internal static string ReadTextAt200978Len62()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 200978, 62);
		}

		internal static string ReadTextAt199666Len62()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 199666, 62);
		}

		internal static string ReadTextAt198698Len66()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 198698, 66);
		}

		/// <summary>
		/// Starts at 196992, immediately after ReadTextAt196972Len20 ends at 196991, and runs 68
		/// bytes to 197059.
		/// </summary>
		internal static string ReadTextAt196992Len68()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 196992, 68);
		}

		internal static string ReadTextAt195972Len58()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 195972, 58);
		}

		/// <summary>
		/// The 58-byte read at 192372, ending at 192429. ReadTextAt192372Len66 reads these same
		/// bytes plus 8 more.
		/// </summary>
		internal static string ReadTextAt192372Len58()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 192372, 58);
		}

		/// <summary>
		/// Reads 88 bytes from 193832, which is bytes 193832 through 193919.
		/// </summary>
		internal static string ReadTextAt193832Len88()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 193832, 88);
		}

		/// <summary>
		/// The 66-byte read at 192372, ending at 192437. Its first 58 bytes are shared with
		/// ReadTextAt192372Len58.
		/// </summary>
		internal static string ReadTextAt192372Len66()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 192372, 66);
		}

		internal static string ReadTextAt182864Len38()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 182864, 38);
		}

		internal static string ReadTextAt95120Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 95120, 10);
		}

		internal static string ReadTextAt93662Len12()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 93662, 12);
		}

		/// <summary>
		/// Reads 92194 through 92211. Its first 16 bytes are the ones ReadTextAt92194Len16 decodes.
		/// </summary>
		internal static string ReadTextAt92194Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 92194, 18);
		}

		internal static string ReadTextAt91984Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 91984, 20);
		}

		internal static string ReadTextAt91616Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 91616, 20);
		}

		internal static string ReadTextAt8412Len28()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 8412, 28);
		}

		/// <summary>
		/// Covers 253988 through 254015 and continues directly from ReadTextAt253972Len16.
		/// </summary>
		internal static string ReadTextAt253988Len28()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 253988, 28);
		}

		/// <summary>
		/// Reads 42 bytes from 18632, ending at 18673.
		/// </summary>
		internal static string ReadTextAt18632Len42()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 18632, 42);
		}

		internal static string ReadTextAt88952Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 88952, 30);
		}

		internal static string ReadTextAt88760Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 88760, 8);
		}

		internal static string ReadTextAt88564Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 88564, 10);
		}

		internal static string ReadTextAt88330Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 88330, 10);
		}

		internal static string ReadTextAt88154Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 88154, 14);
		}

		internal static string ReadTextAt87808Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 87808, 30);
		}

		internal static string ReadTextAt87412Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 87412, 8);
		}

		internal static string ReadTextAt87156Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 87156, 16);
		}

		internal static string ReadTextAt87032Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 87032, 16);
		}

		internal static string ReadTextAt86656Len28()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 86656, 28);
		}

		internal static string ReadTextAt6874Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 6874, 16);
		}

		internal static string ReadTextAt65970Len28()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 65970, 28);
		}

		internal static string ReadTextAt85194Len52()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 85194, 52);
		}

		internal static string ReadTextAt83960Len56()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 83960, 56);
		}

		internal static string ReadTextAt83182Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 83182, 30);
		}

		internal static string ReadTextAt82702Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 82702, 30);
		}

		internal static string ReadTextAt3776Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 3776, 10);
		}

		/// <summary>
		/// The 10-byte read at 82110. Its first 6 bytes are the whole range of ReadTextAt82110Len6.
		/// </summary>
		internal static string ReadTextAt82110Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 82110, 10);
		}

		internal static string ReadTextAt82016Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 82016, 22);
		}

		internal static string ReadTextAt81500Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 81500, 16);
		}

		/// <summary>
		/// Reads 10 bytes at 80542. The methods at offsets 80542, 80286, 13744 and 79346 each have
		/// a 10-byte version and an 18-byte version that starts at the same byte.
		/// </summary>
		internal static string ReadTextAt80542Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 80542, 10);
		}

		internal static string ReadTextAt80286Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 80286, 10);
		}

		/// <summary>
		/// Reads 13744 to 13753, the first 10 of the 18 bytes used by ReadTextAt13744Len18.
		/// </summary>
		internal static string ReadTextAt13744Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 13744, 10);
		}

		internal static string ReadTextAt171178Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 171178, 10);
		}

		internal static string ReadTextAt79346Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 79346, 10);
		}

		/// <summary>
		/// The 18-byte read at 80542, ending at 80559. The bytes 80542 to 80551 feed
		/// ReadTextAt80542Len10 too.
		/// </summary>
		internal static string ReadTextAt80542Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 80542, 18);
		}

		internal static string ReadTextAt80286Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 80286, 18);
		}

		/// <summary>
		/// Covers 13744 through 13761. Any change to bytes 13744 to 13753 also changes
		/// ReadTextAt13744Len10's result.
		/// </summary>
		internal static string ReadTextAt13744Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 13744, 18);
		}

		internal static string ReadTextAt274624Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 274624, 18);
		}

		/// <summary>
		/// Reads 79346 through 79363, extending ReadTextAt79346Len10's range by 8 bytes.
		/// </summary>
		internal static string ReadTextAt79346Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 79346, 18);
		}

		/// <summary>
		/// The 30-byte read at 42340, ending at 42369. Its first 10 bytes are shared with
		/// ReadTextAt42340Len10.
		/// </summary>
		internal static string ReadTextAt42340Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 42340, 30);
		}

		internal static string ReadTextAt151962Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 151962, 30);
		}

		internal static string ReadTextAt77960Len32()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 77960, 32);
		}

		internal static string ReadTextAt77584Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 77584, 8);
		}

		internal static string ReadTextAt22168Len12()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 22168, 12);
		}

		internal static string ReadTextAt20508Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 20508, 6);
		}

		internal static string ReadTextAt7326Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 7326, 6);
		}

		internal static string ReadTextAt160142Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 160142, 30);
		}

		internal static string ReadTextAt76280Len32()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 76280, 32);
		}

		internal static string ReadTextAt75624Len24()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 75624, 24);
		}

		internal static string ReadTextAt108890Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 108890, 16);
		}

		internal static string ReadTextAt75198Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 75198, 22);
		}

		/// <summary>
		/// Reads 74508 through 74533. Bytes 74508 to 74525 are also read by ReadTextAt74508Len18.
		/// </summary>
		internal static string ReadTextAt74508Len26()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 74508, 26);
		}

		/// <summary>
		/// Covers 74146 through 74167. Its last 16 bytes, starting at 74152, are the range of
		/// ReadTextAt74152Len16.
		/// </summary>
		internal static string ReadTextAt74146Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 74146, 22);
		}

		internal static string ReadTextAt54540Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 54540, 10);
		}

		internal static string ReadTextAt73256Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 73256, 16);
		}

		internal static string ReadTextAt37606Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 37606, 16);
		}

		internal static string ReadTextAt72790Len24()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 72790, 24);
		}

		internal static string ReadTextAt72470Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 72470, 20);
		}

		internal static string ReadTextAt72254Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 72254, 14);
		}

		/// <summary>
		/// Reads 71778 to 71809. Its last 10 bytes are the same as those of ReadTextAt71800Len10.
		/// </summary>
		internal static string ReadTextAt71778Len32()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 71778, 32);
		}

		internal static string ReadTextAt71034Len40()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 71034, 40);
		}

		/// <summary>
		/// Decodes 50 bytes from 70704, ending at 70753.
		/// </summary>
		internal static string ReadTextAt70704Len50()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 70704, 50);
		}

		internal static string ReadTextAt93406Len24()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 93406, 24);
		}

		internal static string ReadTextAt49508Len24()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 49508, 24);
		}

		internal static string ReadTextAt234854Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 234854, 30);
		}

		internal static string ReadTextAt68234Len12()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 68234, 12);
		}

		internal static string ReadTextAt220150Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 220150, 10);
		}

		/// <summary>
		/// The 22-byte read at 198996, ending at 199017. It begins with the 10 bytes of
		/// ReadTextAt198996Len10.
		/// </summary>
		internal static string ReadTextAt198996Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 198996, 22);
		}

		internal static string ReadTextAt67326Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 67326, 10);
		}

		internal static string ReadTextAt66700Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 66700, 22);
		}

		/// <summary>
		/// Covers 63232 through 63247. ReadTextAt63248Len4 begins at the next byte, so the two
		/// ranges abut.
		/// </summary>
		internal static string ReadTextAt63232Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 63232, 16);
		}

		internal static string ReadTextAt30448Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 30448, 16);
		}

		internal static string ReadTextAt165768Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 165768, 10);
		}

		internal static string ReadTextAt65792Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 65792, 20);
		}

		internal static string ReadTextAt65274Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 65274, 18);
		}

		/// <summary>
		/// Reads 64844 through 64855. The last 6 of these bytes are ReadTextAt64850Len6's range.
		/// </summary>
		internal static string ReadTextAt64844Len12()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 64844, 12);
		}

		internal static string ReadTextAt64566Len34()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 64566, 34);
		}

		internal static string ReadTextAt43400Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 43400, 8);
		}

		internal static string ReadTextAt63774Len26()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 63774, 26);
		}

		internal static string ReadTextAt6262Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 6262, 6);
		}

		/// <summary>
		/// One of five 4-byte reads between 63110 and 63407. None of them overlaps another, and the
		/// nearest pair, at 63248 and 63270, leaves 18 bytes between them.
		/// </summary>
		internal static string ReadTextAt63404Len4()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 63404, 4);
		}

		internal static string ReadTextAt63270Len4()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 63270, 4);
		}

		/// <summary>
		/// Covers 63248 to 63251, starting right after the 16 bytes of ReadTextAt63232Len16.
		/// </summary>
		internal static string ReadTextAt63248Len4()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 63248, 4);
		}

		internal static string ReadTextAt63164Len4()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 63164, 4);
		}

		internal static string ReadTextAt63110Len4()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 63110, 4);
		}

		/// <summary>
		/// Reads 63014 through 63035. Its final 8 bytes also form ReadTextAt63028Len8's string.
		/// </summary>
		internal static string ReadTextAt63014Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 63014, 22);
		}

		internal static string ReadTextAt62676Len24()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 62676, 24);
		}

		internal static string ReadTextAt62376Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 62376, 20);
		}

		internal static string ReadTextAt62032Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 62032, 16);
		}

		/// <summary>
		/// The 22-byte read at 61944, ending at 61965. It includes the 8 bytes decoded by
		/// ReadTextAt61944Len8.
		/// </summary>
		internal static string ReadTextAt61944Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 61944, 22);
		}

		internal static string ReadTextAt61382Len12()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 61382, 12);
		}

		internal static string ReadTextAt61222Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 61222, 30);
		}

		internal static string ReadTextAt60696Len28()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 60696, 28);
		}

		internal static string ReadTextAt58776Len32()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 58776, 32);
		}

		internal static string ReadTextAt58238Len26()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 58238, 26);
		}

		/// <summary>
		/// Starts a run of seven 6-byte reads whose offsets fall from 57978 to 56942. Each covers
		/// only its own six bytes, for example 57978 to 57983 here.
		/// </summary>
		internal static string ReadTextAt57978Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 57978, 6);
		}

		internal static string ReadTextAt57754Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 57754, 6);
		}

		internal static string ReadTextAt57642Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 57642, 6);
		}

		internal static string ReadTextAt57468Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 57468, 6);
		}

		internal static string ReadTextAt57312Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 57312, 6);
		}

		internal static string ReadTextAt57098Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 57098, 6);
		}

		/// <summary>
		/// The last of the seven 6-byte reads, covering 56942 through 56947. The 8-byte read at
		/// 56896 that follows ends at 56903, so the two do not meet.
		/// </summary>
		internal static string ReadTextAt56942Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 56942, 6);
		}

		internal static string ReadTextAt56896Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 56896, 8);
		}

		internal static string ReadTextAt33104Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 33104, 10);
		}

		/// <summary>
		/// The 18-byte read at 56754, ending at 56771. The first 10 bytes are shared with
		/// ReadTextAt56754Len10.
		/// </summary>
		internal static string ReadTextAt56754Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 56754, 18);
		}

		internal static string ReadTextAt56522Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 56522, 10);
		}

		internal static string ReadTextAt56418Len10()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 56418, 10);
		}

		internal static string ReadTextAt56262Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 56262, 8);
		}

		internal static string ReadTextAt56192Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 56192, 14);
		}

		internal static string ReadTextAt56022Len6()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 56022, 6);
		}

		internal static string ReadTextAt55638Len28()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 55638, 28);
		}

		internal static string ReadTextAt55164Len24()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 55164, 24);
		}

		/// <summary>
		/// Reads 54780 through 54803. ReadTextAt54788Len16 ends on the same byte, 54803, and so
		/// uses this range's last 16 bytes.
		/// </summary>
		internal static string ReadTextAt54780Len24()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 54780, 24);
		}

		internal static string ReadTextAt54482Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 54482, 22);
		}

		internal static string ReadTextAt54108Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 54108, 14);
		}

		internal static string ReadTextAt53718Len28()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 53718, 28);
		}

		internal static string ReadTextAt53388Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 53388, 20);
		}

		internal static string ReadTextAt52924Len26()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 52924, 26);
		}

		/// <summary>
		/// Decodes 40 bytes from 52596, ending at 52635.
		/// </summary>
		internal static string ReadTextAt52596Len40()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 52596, 40);
		}

		internal static string ReadTextAt51948Len40()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 51948, 40);
		}

		internal static string ReadTextAt51162Len38()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 51162, 38);
		}

		internal static string ReadTextAt49662Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 49662, 14);
		}

		internal static string ReadTextAt49548Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 49548, 16);
		}

		internal static string ReadTextAt49322Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 49322, 20);
		}

		internal static string ReadTextAt49002Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 49002, 18);
		}

		internal static string ReadTextAt48804Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 48804, 18);
		}

		internal static string ReadTextAt48394Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 48394, 18);
		}

		internal static string ReadTextAt48110Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 48110, 20);
		}

		internal static string ReadTextAt47504Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 47504, 18);
		}

		/// <summary>
		/// Covers 54788 through 54803, the tail of ReadTextAt54780Len24's range.
		/// </summary>
		internal static string ReadTextAt54788Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 54788, 16);
		}

		internal static string ReadTextAt46828Len16()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 46828, 16);
		}

		internal static string ReadTextAt46622Len30()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 46622, 30);
		}

		internal static string ReadTextAt45694Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 45694, 14);
		}

		/// <summary>
		/// Reads 45530 through 45551. The last 16 of those bytes, from 45536, also feed
		/// ReadTextAt45536Len16.
		/// </summary>
		internal static string ReadTextAt45530Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 45530, 22);
		}

		internal static string ReadTextAt44982Len36()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 44982, 36);
		}

		internal static string ReadTextAt44464Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 44464, 22);
		}

		internal static string ReadTextAt43724Len12()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 43724, 12);
		}

		internal static string ReadTextAt43484Len26()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 43484, 26);
		}

		internal static string ReadTextAt42172Len14()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 42172, 14);
		}

		internal static string ReadTextAt41896Len20()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 41896, 20);
		}

		internal static string ReadTextAt41180Len22()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 41180, 22);
		}

		internal static string ReadTextAt40820Len8()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 40820, 8);
		}

		/// <summary>
		/// The final method reads bytes 40344 through 40361. Like every method above, it returns a
		/// newly decoded string on each call, and a failure in GetString reaches the caller
		/// unchanged.
		/// </summary>
		internal static string ReadTextAt40344Len18()
		{
			return StringTable.textEncoding.GetString(StringTable.encodedBytes, 40344, 18);
		}
	}
}
