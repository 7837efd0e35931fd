/*
 * Returns fixed strings by decoding slices of one shared byte array, encodedBytes, with one shared
 * encoding, textEncoding. This part of the partial StringTable class reads both fields but does
 * not declare them. Each static method takes no arguments, holds a hard-coded start offset and
 * byte count, and returns textEncoding.GetString over exactly that range. Nothing is cached, so
 * each call decodes again. Some methods read the same start with different counts, sit inside
 * another range, or end where another range ends, so one run of bytes can back several strings,
 * and an edit to the array reaches all of them. No call order is needed beyond both fields being
 * set before the first call.
 */
namespace App.Text {
	internal sealed partial class StringTable {
		/// <summary>
		/// Decodes bytes 128122 to 128189, which is 68 bytes. GetString throws
		/// ArgumentNullException if encodedBytes is null, and ArgumentOutOfRangeException if the
		/// array is shorter than 128190 bytes. The same two failures apply to every method here,
		/// each against the end of its own range.
		/// </summary>
		internal static string DecodeText0013() {
			return textEncoding.GetString(encodedBytes,128122,68);
		}
		/// <summary>
		/// Reads bytes 124468 to 124543. No other method shown starts at 124468, so changing this
		/// count affects only this result, unless the widened range runs into bytes that another
		/// entry reads.
		/// </summary>
		internal static string DecodeText0023() {
			return textEncoding.GetString(encodedBytes,124468,76);
		}
		internal static string DecodeText0033() {
			return textEncoding.GetString(encodedBytes,121456,38);
		}
		/// <summary>
		/// Reads bytes 114324 to 114371. These are the first 48 of the 108 bytes, 114324 to 114431,
		/// that DecodeText0063 reads from the same start, so editing any of these 48 bytes changes
		/// what both methods return.
		/// </summary>
		internal static string DecodeText0043() {
			return textEncoding.GetString(encodedBytes,114324,48);
		}
		/// <summary>
		/// The offset 21450 is far below the neighbouring entries at 114324 and 204554. Positions
		/// in the array follow no order tied to where a method sits in this class, so read each
		/// offset from its own call rather than from the methods around it.
		/// </summary>
		internal static string DecodeText0052() {
			return textEncoding.GetString(encodedBytes,21450,44);
		}
		/// <summary>
		/// Shares its start, 114324, with DecodeText0043 and runs 60 bytes further, ending at byte
		/// 114431. Only bytes 114372 to 114431 belong to this method alone.
		/// </summary>
		internal static string DecodeText0063() {
			return textEncoding.GetString(encodedBytes,114324,108);
		}
		internal static string DecodeText0073() {
			return textEncoding.GetString(encodedBytes,204554,58);
		}
		/// <summary>
		/// Reads bytes 173302 to 173331. DecodeText0093 starts at the same byte and reads 12 more,
		/// ending at 173343, so these 30 bytes are common to both results.
		/// </summary>
		internal static string DecodeText0083() {
			return textEncoding.GetString(encodedBytes,173302,30);
		}
		internal static string DecodeText0093() {
			return textEncoding.GetString(encodedBytes,173302,42);
		}
		internal static string DecodeText0103() {
			return textEncoding.GetString(encodedBytes,172604,34);
		}
		/// <summary>
		/// Has the same start, 171852, as DecodeText0123. This method stops after 20 bytes at
		/// 171871, and the other stops after 32 bytes at 171883.
		/// </summary>
		internal static string DecodeText0113() {
			return textEncoding.GetString(encodedBytes,171852,20);
		}
		internal static string DecodeText0123() {
			return textEncoding.GetString(encodedBytes,171852,32);
		}
		internal static string DecodeText0133() {
			return textEncoding.GetString(encodedBytes,171010,24);
		}
		/// <summary>
		/// Starts at 170156, the byte right after the range of DecodeText1643, since 170102 plus 54
		/// bytes ends at 170155. It shares its start with DecodeText0153, which reads 34 bytes
		/// where this method reads 22.
		/// </summary>
		internal static string DecodeText0143() {
			return textEncoding.GetString(encodedBytes,170156,22);
		}
		internal static string DecodeText0153() {
			return textEncoding.GetString(encodedBytes,170156,34);
		}
		/// <summary>
		/// Bytes 30906 to 30917 sit inside the 30 bytes that DecodeText2953 reads from 30890, which
		/// end at 30919. These 12 bytes therefore back both strings.
		/// </summary>
		internal static string DecodeText0163() {
			return textEncoding.GetString(encodedBytes,30906,12);
		}
		/// <summary>
		/// Reads 36 bytes from 168896, ending at 168931. DecodeText0183 reads 48 bytes from that
		/// same byte, ending at 168943.
		/// </summary>
		internal static string DecodeText0173() {
			return textEncoding.GetString(encodedBytes,168896,36);
		}
		internal static string DecodeText0183() {
			return textEncoding.GetString(encodedBytes,168896,48);
		}
		internal static string DecodeText0193() {
			return textEncoding.GetString(encodedBytes,168316,40);
		}
		internal static string DecodeText0203() {
			return textEncoding.GetString(encodedBytes,174196,24);
		}
		internal static string DecodeText0213() {
			return textEncoding.GetString(encodedBytes,264162,12);
		}
		internal static string DecodeText0223() {
			return textEncoding.GetString(encodedBytes,263946,10);
		}
		internal static string DecodeText0233() {
			return textEncoding.GetString(encodedBytes,263500,14);
		}
		internal static string DecodeText0243() {
			return textEncoding.GetString(encodedBytes,262920,16);
		}
		internal static string DecodeText0253() {
			return textEncoding.GetString(encodedBytes,162310,76);
		}
		internal static string DecodeText0263() {
			return textEncoding.GetString(encodedBytes,221460,60);
		}
		internal static string DecodeText0272() {
			return textEncoding.GetString(encodedBytes,222552,66);
		}
		/// <summary>
		/// Reads 8 bytes from 1142, ending at 1149. DecodeText2933 also starts at 1142 and reads 12
		/// bytes, ending at 1153.
		/// </summary>
		internal static string DecodeText0283() {
			return textEncoding.GetString(encodedBytes,1142,8);
		}
		internal static string DecodeText0293() {
			return textEncoding.GetString(encodedBytes,54614,94);
		}
		internal static string DecodeText0303() {
			return textEncoding.GetString(encodedBytes,52800,22);
		}
		internal static string DecodeText0313() {
			return textEncoding.GetString(encodedBytes,53304,22);
		}
		internal static string DecodeText0323() {
			return textEncoding.GetString(encodedBytes,55334,6);
		}
		internal static string DecodeText0333() {
			return textEncoding.GetString(encodedBytes,87048,62);
		}
		internal static string DecodeText0343() {
			return textEncoding.GetString(encodedBytes,173370,52);
		}
		internal static string DecodeText0353() {
			return textEncoding.GetString(encodedBytes,173876,30);
		}
		internal static string DecodeText0363() {
			// A count of 2 is the smallest used here. Bytes 134 and 135 fall inside the range 78
			// to 139 that DecodeText3543 reads.
			return textEncoding.GetString(encodedBytes,134,2);
		}
		internal static string DecodeText0373() {
			return textEncoding.GetString(encodedBytes,177500,46);
		}
		internal static string DecodeText0383() {
			return textEncoding.GetString(encodedBytes,33372,46);
		}
		internal static string DecodeText0393() {
			return textEncoding.GetString(encodedBytes,22662,46);
		}
		internal static string DecodeText0403() {
			return textEncoding.GetString(encodedBytes,16462,18);
		}
		internal static string DecodeText0413() {
			return textEncoding.GetString(encodedBytes,36092,12);
		}
		internal static string DecodeText0423() {
			return textEncoding.GetString(encodedBytes,29452,60);
		}
		internal static string DecodeText0433() {
			return textEncoding.GetString(encodedBytes,30846,44);
		}
		internal static string DecodeText0443() {
			return textEncoding.GetString(encodedBytes,29924,24);
		}
		internal static string DecodeText0453() {
			// Reads 28 bytes from 31830, ending at 31857. DecodeText1843 reads only the first 14
			// of them, ending at 31843.
			return textEncoding.GetString(encodedBytes,31830,28);
		}
		internal static string DecodeText0463() {
			return textEncoding.GetString(encodedBytes,184272,30);
		}
		internal static string DecodeText0473() {
			return textEncoding.GetString(encodedBytes,93442,60);
		}
		internal static string DecodeText0483() {
			// Ends at byte 36001, because 35952 plus 50 bytes reaches 36002 exclusive.
			// DecodeText2443 begins at 36002, so the two ranges touch but do not overlap.
			return textEncoding.GetString(encodedBytes,35952,50);
		}
		internal static string DecodeText0493() {
			return textEncoding.GetString(encodedBytes,36872,54);
		}
		internal static string DecodeText0503() {
			// Reads bytes 37450 to 37491. DecodeText3033 begins at the next byte, 37492, so
			// lengthening this count by any amount would make the two ranges share bytes.
			return textEncoding.GetString(encodedBytes,37450,42);
		}
		internal static string DecodeText0513() {
			return textEncoding.GetString(encodedBytes,39402,22);
		}
		internal static string DecodeText0523() {
			return textEncoding.GetString(encodedBytes,42078,72);
		}
		internal static string DecodeText0533() {
			return textEncoding.GetString(encodedBytes,42782,36);
		}
		internal static string DecodeText0543() {
			return textEncoding.GetString(encodedBytes,61060,72);
		}
		internal static string DecodeText0553() {
			return textEncoding.GetString(encodedBytes,143986,78);
		}
		internal static string DecodeText0563() {
			// Reads 246 bytes, from 154188 to 154433. That is the second-largest count in this
			// class, after the 316 bytes of DecodeText0573.
			return textEncoding.GetString(encodedBytes,154188,246);
		}
		internal static string DecodeText0573() {
			// Reads 316 bytes, from 150942 to 151257, the largest count in this class.
			// DecodeText0633 reads 16 bytes from 151196 to 151211, which lie wholly inside this
			// range.
			return textEncoding.GetString(encodedBytes,150942,316);
		}
		internal static string DecodeText0583() {
			return textEncoding.GetString(encodedBytes,145968,62);
		}
		internal static string DecodeText0592() {
			return textEncoding.GetString(encodedBytes,229950,92);
		}
		internal static string DecodeText0603() {
			return textEncoding.GetString(encodedBytes,221922,20);
		}
		internal static string DecodeText0613() {
			return textEncoding.GetString(encodedBytes,47172,12);
		}
		internal static string DecodeText0623() {
			return textEncoding.GetString(encodedBytes,158728,12);
		}
		internal static string DecodeText0633() {
			return textEncoding.GetString(encodedBytes,151196,16);
		}
		internal static string DecodeText0643() {
			// Reads bytes 32410 to 32451. DecodeText0743 reads the last 8 of them, starting at
			// 32444, so both ranges end on the same byte.
			return textEncoding.GetString(encodedBytes,32410,42);
		}
		internal static string DecodeText0653() {
			return textEncoding.GetString(encodedBytes,84576,28);
		}
		internal static string DecodeText0663() {
			return textEncoding.GetString(encodedBytes,157694,12);
		}
		internal static string DecodeText0673() {
			return textEncoding.GetString(encodedBytes,111562,12);
		}
		internal static string DecodeText0683() {
			return textEncoding.GetString(encodedBytes,4364,4);
		}
		internal static string DecodeText0693() {
			return textEncoding.GetString(encodedBytes,111174,24);
		}
		internal static string DecodeText0703() {
			return textEncoding.GetString(encodedBytes,50350,148);
		}
		internal static string DecodeText0713() {
			// Bytes 7106 to 7113 lie within the 30 bytes that DecodeText2402 reads from 7098,
			// which end at 7127.
			return textEncoding.GetString(encodedBytes,7106,8);
		}
		internal static string DecodeText0723() {
			return textEncoding.GetString(encodedBytes,49518,14);
		}
		internal static string DecodeText0733() {
			return textEncoding.GetString(encodedBytes,106834,24);
		}
		internal static string DecodeText0743() {
			return textEncoding.GetString(encodedBytes,32444,8);
		}
		internal static string DecodeText0753() {
			return textEncoding.GetString(encodedBytes,65608,28);
		}
		internal static string DecodeText0763() {
			return textEncoding.GetString(encodedBytes,66466,6);
		}
		internal static string DecodeText0773() {
			return textEncoding.GetString(encodedBytes,2114,4);
		}
		internal static string DecodeText0783() {
			return textEncoding.GetString(encodedBytes,66348,18);
		}
		internal static string DecodeText0793() {
			// Has the same start, 72244, as DecodeText0873. This method reads 8 bytes and that one
			// reads 10, so these 8 bytes are the head of the longer range.
			return textEncoding.GetString(encodedBytes,72244,8);
		}
		internal static string DecodeText0803() {
			return textEncoding.GetString(encodedBytes,73726,12);
		}
		internal static string DecodeText0813() {
			return textEncoding.GetString(encodedBytes,32042,6);
		}
		internal static string DecodeText0823() {
			return textEncoding.GetString(encodedBytes,73376,20);
		}
		internal static string DecodeText0833() {
			return textEncoding.GetString(encodedBytes,73128,18);
		}
		internal static string DecodeText0843() {
			return textEncoding.GetString(encodedBytes,72914,20);
		}
		internal static string DecodeText0853() {
			return textEncoding.GetString(encodedBytes,2508,20);
		}
		internal static string DecodeText0863() {
			return textEncoding.GetString(encodedBytes,72304,10);
		}
		internal static string DecodeText0873() {
			return textEncoding.GetString(encodedBytes,72244,10);
		}
		internal static string DecodeText0883() {
			// Ends at byte 71821, and DecodeText1723 begins at 71822, so the two ranges lie back
			// to back with no gap.
			return textEncoding.GetString(encodedBytes,71810,12);
		}
		internal static string DecodeText0893() {
			return textEncoding.GetString(encodedBytes,213228,10);
		}
		internal static string DecodeText0903() {
			return textEncoding.GetString(encodedBytes,214428,10);
		}
		internal static string DecodeText0913() {
			return textEncoding.GetString(encodedBytes,5592,10);
		}
		internal static string DecodeText0923() {
			return textEncoding.GetString(encodedBytes,71206,22);
		}
		internal static string DecodeText0933() {
			return textEncoding.GetString(encodedBytes,16842,18);
		}
		internal static string DecodeText0943() {
			// Bytes 98 to 107 lie inside the range 78 to 139 that DecodeText3543 reads.
			return textEncoding.GetString(encodedBytes,98,10);
		}
		internal static string DecodeText0953() {
			return textEncoding.GetString(encodedBytes,167462,20);
		}
		internal static string DecodeText0963() {
			return textEncoding.GetString(encodedBytes,129594,16);
		}
		internal static string DecodeText0973() {
			// Reads bytes 61146 to 61151. DecodeText2203 starts at 61152, right after this range.
			return textEncoding.GetString(encodedBytes,61146,6);
		}
		internal static string DecodeText0983() {
			return textEncoding.GetString(encodedBytes,76924,28);
		}
		internal static string DecodeText0993() {
			return textEncoding.GetString(encodedBytes,76506,28);
		}
		internal static string DecodeText1003() {
			return textEncoding.GetString(encodedBytes,168056,26);
		}
		internal static string DecodeText1013() {
			return textEncoding.GetString(encodedBytes,10226,12);
		}
		internal static string DecodeText1023() {
			return textEncoding.GetString(encodedBytes,75516,24);
		}
		internal static string DecodeText1033() {
			// Reads bytes 74310 to 74325. DecodeText1053 starts ten bytes earlier at 74300 and
			// reads 26, so it covers this whole range and ends on the same byte.
			return textEncoding.GetString(encodedBytes,74310,16);
		}
		internal static string DecodeText1043() {
			return textEncoding.GetString(encodedBytes,74696,26);
		}
		internal static string DecodeText1053() {
			return textEncoding.GetString(encodedBytes,74300,26);
		}
		internal static string DecodeText1063() {
			return textEncoding.GetString(encodedBytes,30496,40);
		}
		internal static string DecodeText1073() {
			return textEncoding.GetString(encodedBytes,31272,40);
		}
		internal static string DecodeText1083() {
			return textEncoding.GetString(encodedBytes,42404,20);
		}
		internal static string DecodeText1093() {
			return textEncoding.GetString(encodedBytes,29756,20);
		}
		internal static string DecodeText1103() {
			return textEncoding.GetString(encodedBytes,78230,6);
		}
		internal static string DecodeText1113() {
			// Is one of three methods that start at 77466: this one reads 6 bytes, DecodeText1153
			// reads 8 and DecodeText1163 reads 10. Each shorter range is the head of the longer
			// ones.
			return textEncoding.GetString(encodedBytes,77466,6);
		}
		internal static string DecodeText1123() {
			return textEncoding.GetString(encodedBytes,77930,8);
		}
		internal static string DecodeText1133() {
			return textEncoding.GetString(encodedBytes,77868,8);
		}
		internal static string DecodeText1143() {
			return textEncoding.GetString(encodedBytes,77674,8);
		}
		internal static string DecodeText1153() {
			return textEncoding.GetString(encodedBytes,77466,8);
		}
		internal static string DecodeText1163() {
			return textEncoding.GetString(encodedBytes,77466,10);
		}
		internal static string DecodeText1173() {
			return textEncoding.GetString(encodedBytes,212068,10);
		}
		internal static string DecodeText1183() {
			return textEncoding.GetString(encodedBytes,79738,32);
		}
		internal static string DecodeText1193() {
			return textEncoding.GetString(encodedBytes,79288,30);
		}
		internal static string DecodeText1203() {
			return textEncoding.GetString(encodedBytes,78914,34);
		}
		internal static string DecodeText1213() {
			return textEncoding.GetString(encodedBytes,29306,16);
		}
		internal static string DecodeText1223() {
			return textEncoding.GetString(encodedBytes,28994,12);
		}
		internal static string DecodeText1233() {
			return textEncoding.GetString(encodedBytes,28912,14);
		}
		internal static string DecodeText1243() {
			return textEncoding.GetString(encodedBytes,28688,12);
		}
		internal static string DecodeText1253() {
			return textEncoding.GetString(encodedBytes,28536,14);
		}
		internal static string DecodeText1263() {
			return textEncoding.GetString(encodedBytes,28220,20);
		}
		internal static string DecodeText1273() {
			return textEncoding.GetString(encodedBytes,27752,18);
		}
		internal static string DecodeText1283() {
			return textEncoding.GetString(encodedBytes,27498,18);
		}
		internal static string DecodeText1293() {
			return textEncoding.GetString(encodedBytes,26960,18);
		}
		internal static string DecodeText1303() {
			return textEncoding.GetString(encodedBytes,26756,20);
		}
		internal static string DecodeText1313() {
			return textEncoding.GetString(encodedBytes,26476,18);
		}
		internal static string DecodeText1323() {
			return textEncoding.GetString(encodedBytes,26122,6);
		}
		internal static string DecodeText1333() {
			return textEncoding.GetString(encodedBytes,3398,10);
		}
		internal static string DecodeText1343() {
			return textEncoding.GetString(encodedBytes,25722,20);
		}
		internal static string DecodeText1353() {
			return textEncoding.GetString(encodedBytes,25426,20);
		}
		internal static string DecodeText1363() {
			return textEncoding.GetString(encodedBytes,58442,60);
		}
		internal static string DecodeText1373() {
			return textEncoding.GetString(encodedBytes,11288,26);
		}
		internal static string DecodeText1383() {
			// Reads 130 bytes, from 46434 to 46563. No other method shown starts inside this
			// range.
			return textEncoding.GetString(encodedBytes,46434,130);
		}
		internal static string DecodeText1393() {
			return textEncoding.GetString(encodedBytes,80742,10);
		}
		internal static string DecodeText1403() {
			return textEncoding.GetString(encodedBytes,80656,10);
		}
		internal static string DecodeText1413() {
			// Reads bytes 80580 to 80589. DecodeText1423 starts two bytes later at 80582 and reads
			// 8, ending on the same byte, 80589.
			return textEncoding.GetString(encodedBytes,80580,10);
		}
		internal static string DecodeText1423() {
			return textEncoding.GetString(encodedBytes,80582,8);
		}
		internal static string DecodeText1433() {
			return textEncoding.GetString(encodedBytes,81022,20);
		}
		internal static string DecodeText1443() {
			return textEncoding.GetString(encodedBytes,77496,88);
		}
		internal static string DecodeText1453() {
			return textEncoding.GetString(encodedBytes,75896,106);
		}
		internal static string DecodeText1463() {
			return textEncoding.GetString(encodedBytes,86724,78);
		}
		internal static string DecodeText1473() {
			return textEncoding.GetString(encodedBytes,85530,110);
		}
		internal static string DecodeText1483() {
			return textEncoding.GetString(encodedBytes,83212,100);
		}
		internal static string DecodeText1493() {
			return textEncoding.GetString(encodedBytes,81778,130);
		}
		internal static string DecodeText1503() {
			return textEncoding.GetString(encodedBytes,10494,158);
		}
		internal static string DecodeText1513() {
			return textEncoding.GetString(encodedBytes,88358,100);
		}
		internal static string DecodeText1523() {
			return textEncoding.GetString(encodedBytes,169206,88);
		}
		internal static string DecodeText1533() {
			return textEncoding.GetString(encodedBytes,167892,48);
		}
		internal static string DecodeText1543() {
			return textEncoding.GetString(encodedBytes,107400,62);
		}
		internal static string DecodeText1553() {
			return textEncoding.GetString(encodedBytes,203826,50);
		}
		internal static string DecodeText1563() {
			return textEncoding.GetString(encodedBytes,202730,50);
		}
		internal static string DecodeText1573() {
			return textEncoding.GetString(encodedBytes,201490,46);
		}
		internal static string DecodeText1583() {
			return textEncoding.GetString(encodedBytes,200466,54);
		}
		internal static string DecodeText1593() {
			return textEncoding.GetString(encodedBytes,193940,46);
		}
		internal static string DecodeText1603() {
			return textEncoding.GetString(encodedBytes,112466,58);
		}
		internal static string DecodeText1613() {
			return textEncoding.GetString(encodedBytes,197904,48);
		}
		internal static string DecodeText1623() {
			return textEncoding.GetString(encodedBytes,197170,52);
		}
		internal static string DecodeText1633() {
			return textEncoding.GetString(encodedBytes,171340,70);
		}
		internal static string DecodeText1643() {
			// Reads bytes 170102 to 170155 and ends just before 170156, where both DecodeText0143
			// and DecodeText0153 start.
			return textEncoding.GetString(encodedBytes,170102,54);
		}
		internal static string DecodeText1653() {
			return textEncoding.GetString(encodedBytes,53562,30);
		}
		internal static string DecodeText1663() {
			return textEncoding.GetString(encodedBytes,55442,118);
		}
		internal static string DecodeText1673() {
			return textEncoding.GetString(encodedBytes,90078,92);
		}
		internal static string DecodeText1683() {
			return textEncoding.GetString(encodedBytes,40744,28);
		}
		internal static string DecodeText1693() {
			return textEncoding.GetString(encodedBytes,40190,38);
		}
		internal static string DecodeText1703() {
			return textEncoding.GetString(encodedBytes,47906,70);
		}
		internal static string DecodeText1713() {
			return textEncoding.GetString(encodedBytes,73966,138);
		}
		internal static string DecodeText1723() {
			return textEncoding.GetString(encodedBytes,71822,136);
		}
		internal static string DecodeText1733() {
			return textEncoding.GetString(encodedBytes,69970,100);
		}
		internal static string DecodeText1743() {
			return textEncoding.GetString(encodedBytes,63800,144);
		}
		internal static string DecodeText1753() {
			return textEncoding.GetString(encodedBytes,38952,42);
		}
		internal static string DecodeText1763() {
			return textEncoding.GetString(encodedBytes,67740,226);
		}
		internal static string DecodeText1773() {
			return textEncoding.GetString(encodedBytes,94668,96);
		}
		internal static string DecodeText1783() {
			return textEncoding.GetString(encodedBytes,91660,88);
		}
		internal static string DecodeText1793() {
			return textEncoding.GetString(encodedBytes,50678,92);
		}
		internal static string DecodeText1803() {
			return textEncoding.GetString(encodedBytes,95808,70);
		}
		internal static string DecodeText1813() {
			return textEncoding.GetString(encodedBytes,96420,46);
		}
		internal static string DecodeText1823() {
			return textEncoding.GetString(encodedBytes,98372,92);
		}
		internal static string DecodeText1833() {
			return textEncoding.GetString(encodedBytes,6068,12);
		}
		internal static string DecodeText1843() {
			return textEncoding.GetString(encodedBytes,31830,14);
		}
		internal static string DecodeText1853() {
			return textEncoding.GetString(encodedBytes,38148,48);
		}
		internal static string DecodeText1862() {
			return textEncoding.GetString(encodedBytes,57474,142);
		}
		internal static string DecodeText1873() {
			return textEncoding.GetString(encodedBytes,53072,56);
		}
		internal static string DecodeText1883() {
			return textEncoding.GetString(encodedBytes,52264,94);
		}
		internal static string DecodeText1893() {
			return textEncoding.GetString(encodedBytes,100166,64);
		}
		internal static string DecodeText1903() {
			return textEncoding.GetString(encodedBytes,138400,64);
		}
		internal static string DecodeText1913() {
			return textEncoding.GetString(encodedBytes,110702,64);
		}
		internal static string DecodeText1923() {
			return textEncoding.GetString(encodedBytes,3096,4);
		}
		internal static string DecodeText1933() {
			return textEncoding.GetString(encodedBytes,41752,18);
		}
		internal static string DecodeText1943() {
			return textEncoding.GetString(encodedBytes,24346,28);
		}
		internal static string DecodeText1953() {
			return textEncoding.GetString(encodedBytes,51890,6);
		}
		internal static string DecodeText1963() {
			return textEncoding.GetString(encodedBytes,184482,30);
		}
		internal static string DecodeText1973() {
			return textEncoding.GetString(encodedBytes,176154,52);
		}
		internal static string DecodeText1983() {
			return textEncoding.GetString(encodedBytes,174024,20);
		}
		internal static string DecodeText1993() {
			return textEncoding.GetString(encodedBytes,168504,6);
		}
		internal static string DecodeText2003() {
			return textEncoding.GetString(encodedBytes,171264,22);
		}
		internal static string DecodeText2013() {
			return textEncoding.GetString(encodedBytes,12696,12);
		}
		internal static string DecodeText2023() {
			// Bytes 3884 to 3889 lie inside the range that DecodeText3523 reads, 3844 to 3939.
			return textEncoding.GetString(encodedBytes,3884,6);
		}
		internal static string DecodeText2033() {
			// Bytes 37510 to 37523 lie inside the 86 bytes that DecodeText3033 reads from 37492,
			// which end at 37577.
			return textEncoding.GetString(encodedBytes,37510,14);
		}
		internal static string DecodeText2043() {
			// Bytes 5270 to 5277 lie inside the range of DecodeText3513, 5230 to 5315.
			return textEncoding.GetString(encodedBytes,5270,8);
		}
		internal static string DecodeText2053() {
			return textEncoding.GetString(encodedBytes,43788,16);
		}
		internal static string DecodeText2063() {
			return textEncoding.GetString(encodedBytes,7434,4);
		}
		internal static string DecodeText2073() {
			return textEncoding.GetString(encodedBytes,11562,4);
		}
		internal static string DecodeText2083() {
			// Bytes 109560 to 109565 lie inside the 106 bytes that DecodeText2103 reads from
			// 109478, which end at 109583.
			return textEncoding.GetString(encodedBytes,109560,6);
		}
		internal static string DecodeText2093() {
			// Reads bytes 111534 to 111561. DecodeText0673 starts at 111562, directly after this
			// range.
			return textEncoding.GetString(encodedBytes,111534,28);
		}
		internal static string DecodeText2103() {
			return textEncoding.GetString(encodedBytes,109478,106);
		}
		internal static string DecodeText2113() {
			return textEncoding.GetString(encodedBytes,107614,84);
		}
		internal static string DecodeText2123() {
			return textEncoding.GetString(encodedBytes,295684,118);
		}
		internal static string DecodeText2133() {
			// Reads two bytes, 130 and 131, inside the range 78 to 139 of DecodeText3543. Only
			// bytes 132 and 133 separate them from the two bytes that DecodeText0363 reads at 134.
			return textEncoding.GetString(encodedBytes,130,2);
		}
		internal static string DecodeText2143() {
			return textEncoding.GetString(encodedBytes,624,2);
		}
		internal static string DecodeText2153() {
			return textEncoding.GetString(encodedBytes,394,4);
		}
		internal static string DecodeText2163() {
			return textEncoding.GetString(encodedBytes,24392,10);
		}
		internal static string DecodeText2173() {
			return textEncoding.GetString(encodedBytes,111510,6);
		}
		internal static string DecodeText2182() {
			return textEncoding.GetString(encodedBytes,266814,16);
		}
		internal static string DecodeText2193() {
			return textEncoding.GetString(encodedBytes,91830,28);
		}
		internal static string DecodeText2203() {
			return textEncoding.GetString(encodedBytes,61152,22);
		}
		internal static string DecodeText2213() {
			return textEncoding.GetString(encodedBytes,68714,48);
		}
		internal static string DecodeText2223() {
			return textEncoding.GetString(encodedBytes,102516,168);
		}
		internal static string DecodeText2233() {
			return textEncoding.GetString(encodedBytes,167360,54);
		}
		internal static string DecodeText2243() {
			return textEncoding.GetString(encodedBytes,47030,50);
		}
		internal static string DecodeText2253() {
			return textEncoding.GetString(encodedBytes,112158,44);
		}
		internal static string DecodeText2263() {
			// Reads 242 bytes, from 190950 to 191191. Only DecodeText0573 and DecodeText0563 use
			// larger counts.
			return textEncoding.GetString(encodedBytes,190950,242);
		}
		internal static string DecodeText2273() {
			return textEncoding.GetString(encodedBytes,266736,34);
		}
		internal static string DecodeText2283() {
			// Reads 38 bytes from 117224, ending at 117261. DecodeText2293 reads 66 bytes from the
			// same start, ending at 117289, so these 38 bytes back both results.
			return textEncoding.GetString(encodedBytes,117224,38);
		}
		internal static string DecodeText2293() {
			return textEncoding.GetString(encodedBytes,117224,66);
		}
		internal static string DecodeText2303() {
			return textEncoding.GetString(encodedBytes,285460,40);
		}
		internal static string DecodeText2313() {
			return textEncoding.GetString(encodedBytes,115664,10);
		}
		internal static string DecodeText2323() {
			return textEncoding.GetString(encodedBytes,53002,32);
		}
		internal static string DecodeText2333() {
			return textEncoding.GetString(encodedBytes,119248,42);
		}
		internal static string DecodeText2343() {
			return textEncoding.GetString(encodedBytes,121182,106);
		}
		internal static string DecodeText2353() {
			return textEncoding.GetString(encodedBytes,260602,100);
		}
		internal static string DecodeText2363() {
			return textEncoding.GetString(encodedBytes,122146,64);
		}
		internal static string DecodeText2373() {
			return textEncoding.GetString(encodedBytes,21208,2);
		}
		internal static string DecodeText2383() {
			return textEncoding.GetString(encodedBytes,88858,10);
		}
		internal static string DecodeText2393() {
			return textEncoding.GetString(encodedBytes,53708,10);
		}
		internal static string DecodeText2402() {
			return textEncoding.GetString(encodedBytes,7098,30);
		}
		internal static string DecodeText2413() {
			// Reads 6 bytes from 3650, ending at 3655. These are the head of the 12 bytes that
			// DecodeText2533 reads from that same offset.
			return textEncoding.GetString(encodedBytes,3650,6);
		}
		internal static string DecodeText2423() {
			return textEncoding.GetString(encodedBytes,130640,10);
		}
		internal static string DecodeText2433() {
			return textEncoding.GetString(encodedBytes,5394,10);
		}
		internal static string DecodeText2443() {
			return textEncoding.GetString(encodedBytes,36002,12);
		}
		internal static string DecodeText2453() {
			return textEncoding.GetString(encodedBytes,189104,62);
		}
		internal static string DecodeText2463() {
			return textEncoding.GetString(encodedBytes,90300,36);
		}
		internal static string DecodeText2473() {
			return textEncoding.GetString(encodedBytes,89166,22);
		}
		internal static string DecodeText2483() {
			return textEncoding.GetString(encodedBytes,4062,4);
		}
		internal static string DecodeText2493() {
			return textEncoding.GetString(encodedBytes,205312,64);
		}
		internal static string DecodeText2503() {
			// Reads bytes 91812 to 91829, directly before DecodeText2193, which starts at 91830.
			return textEncoding.GetString(encodedBytes,91812,18);
		}
		internal static string DecodeText2513() {
			return textEncoding.GetString(encodedBytes,91376,20);
		}
		internal static string DecodeText2523() {
			return textEncoding.GetString(encodedBytes,4318,14);
		}
		internal static string DecodeText2533() {
			return textEncoding.GetString(encodedBytes,3650,12);
		}
		internal static string DecodeText2543() {
			return textEncoding.GetString(encodedBytes,3190,16);
		}
		internal static string DecodeText2553() {
			return textEncoding.GetString(encodedBytes,230864,18);
		}
		internal static string DecodeText2563() {
			return textEncoding.GetString(encodedBytes,91194,28);
		}
		internal static string DecodeText2573() {
			return textEncoding.GetString(encodedBytes,250382,14);
		}
		internal static string DecodeText2583() {
			return textEncoding.GetString(encodedBytes,235216,16);
		}
		internal static string DecodeText2593() {
			return textEncoding.GetString(encodedBytes,92098,30);
		}
		internal static string DecodeText2603() {
			return textEncoding.GetString(encodedBytes,15920,6);
		}
		internal static string DecodeText2613() {
			return textEncoding.GetString(encodedBytes,197828,56);
		}
		internal static string DecodeText2623() {
			return textEncoding.GetString(encodedBytes,95180,24);
		}
		internal static string DecodeText2633() {
			// Ends at 94667, one byte before DecodeText1773 starts at 94668.
			return textEncoding.GetString(encodedBytes,94644,24);
		}
		internal static string DecodeText2643() {
			return textEncoding.GetString(encodedBytes,1198,6);
		}
		internal static string DecodeText2653() {
			return textEncoding.GetString(encodedBytes,97482,56);
		}
		internal static string DecodeText2663() {
			return textEncoding.GetString(encodedBytes,94264,28);
		}
		internal static string DecodeText2673() {
			return textEncoding.GetString(encodedBytes,93674,28);
		}
		internal static string DecodeText2683() {
			return textEncoding.GetString(encodedBytes,93210,32);
		}
		internal static string DecodeText2693() {
			return textEncoding.GetString(encodedBytes,92610,30);
		}
		internal static string DecodeText2703() {
			return textEncoding.GetString(encodedBytes,100272,14);
		}
		internal static string DecodeText2713() {
			return textEncoding.GetString(encodedBytes,95350,14);
		}
		internal static string DecodeText2722() {
			return textEncoding.GetString(encodedBytes,100084,14);
		}
		internal static string DecodeText2733() {
			return textEncoding.GetString(encodedBytes,99612,62);
		}
		internal static string DecodeText2743() {
			return textEncoding.GetString(encodedBytes,7914,14);
		}
		internal static string DecodeText2753() {
			return textEncoding.GetString(encodedBytes,97750,28);
		}
		internal static string DecodeText2763() {
			return textEncoding.GetString(encodedBytes,7936,6);
		}
		internal static string DecodeText2773() {
			return textEncoding.GetString(encodedBytes,96830,86);
		}
		internal static string DecodeText2783() {
			return textEncoding.GetString(encodedBytes,223740,112);
		}
		internal static string DecodeText2793() {
			// Reads four bytes, 22838 to 22841, inside the 184 bytes that DecodeText2813 reads
			// from 22804, which end at 22987.
			return textEncoding.GetString(encodedBytes,22838,4);
		}
		internal static string DecodeText2803() {
			// Bytes 26640 to 26655 lie inside the 46 bytes that DecodeText2883 reads from 26634,
			// which end at 26679.
			return textEncoding.GetString(encodedBytes,26640,16);
		}
		internal static string DecodeText2813() {
			return textEncoding.GetString(encodedBytes,22804,184);
		}
		internal static string DecodeText2823() {
			return textEncoding.GetString(encodedBytes,17296,10);
		}
		internal static string DecodeText2833() {
			return textEncoding.GetString(encodedBytes,17070,12);
		}
		internal static string DecodeText2843() {
			// Ends at 16841, and DecodeText0933 starts at 16842, so these two ranges are
			// contiguous.
			return textEncoding.GetString(encodedBytes,16830,12);
		}
		internal static string DecodeText2853() {
			return textEncoding.GetString(encodedBytes,218408,40);
		}
		internal static string DecodeText2863() {
			return textEncoding.GetString(encodedBytes,128564,64);
		}
		internal static string DecodeText2873() {
			return textEncoding.GetString(encodedBytes,24284,34);
		}
		internal static string DecodeText2883() {
			// Ends at 26679. DecodeText3383 begins at 26680 and ends at 26755, right before
			// DecodeText1303 begins at 26756, so three ranges run end to end here.
			return textEncoding.GetString(encodedBytes,26634,46);
		}
		internal static string DecodeText2893() {
			return textEncoding.GetString(encodedBytes,202094,100);
		}
		internal static string DecodeText2903() {
			return textEncoding.GetString(encodedBytes,24642,22);
		}
		internal static string DecodeText2913() {
			return textEncoding.GetString(encodedBytes,27644,52);
		}
		internal static string DecodeText2923() {
			return textEncoding.GetString(encodedBytes,29596,122);
		}
		internal static string DecodeText2933() {
			return textEncoding.GetString(encodedBytes,1142,12);
		}
		internal static string DecodeText2943() {
			return textEncoding.GetString(encodedBytes,31514,44);
		}
		internal static string DecodeText2953() {
			// Reads 30 bytes from 30890. That range begins right after DecodeText0433 ends at
			// 30889, and it contains the 12 bytes of DecodeText0163.
			return textEncoding.GetString(encodedBytes,30890,30);
		}
		internal static string DecodeText2963() {
			return textEncoding.GetString(encodedBytes,30134,32);
		}
		internal static string DecodeText2973() {
			return textEncoding.GetString(encodedBytes,34580,12);
		}
		internal static string DecodeText2983() {
			return textEncoding.GetString(encodedBytes,34346,30);
		}
		internal static string DecodeText2993() {
			return textEncoding.GetString(encodedBytes,33984,54);
		}
		internal static string DecodeText3003() {
			return textEncoding.GetString(encodedBytes,32826,82);
		}
		internal static string DecodeText3013() {
			return textEncoding.GetString(encodedBytes,3420,16);
		}
		internal static string DecodeText3023() {
			return textEncoding.GetString(encodedBytes,36118,50);
		}
		internal static string DecodeText3033() {
			return textEncoding.GetString(encodedBytes,37492,86);
		}
		internal static string DecodeText3043() {
			return textEncoding.GetString(encodedBytes,41114,34);
		}
		internal static string DecodeText3053() {
			return textEncoding.GetString(encodedBytes,40534,178);
		}
		internal static string DecodeText3063() {
			return textEncoding.GetString(encodedBytes,43376,108);
		}
		internal static string DecodeText3073() {
			return textEncoding.GetString(encodedBytes,45406,94);
		}
		internal static string DecodeText3083() {
			// Starts at 84604, just after DecodeText0653, whose 28 bytes from 84576 end at 84603.
			return textEncoding.GetString(encodedBytes,84604,50);
		}
		internal static string DecodeText3093() {
			return textEncoding.GetString(encodedBytes,86914,118);
		}
		internal static string DecodeText3103() {
			return textEncoding.GetString(encodedBytes,242528,42);
		}
		internal static string DecodeText3113() {
			return textEncoding.GetString(encodedBytes,103330,50);
		}
		internal static string DecodeText3123() {
			return textEncoding.GetString(encodedBytes,165726,20);
		}
		internal static string DecodeText3133() {
			return textEncoding.GetString(encodedBytes,293134,18);
		}
		internal static string DecodeText3143() {
			return textEncoding.GetString(encodedBytes,52858,66);
		}
		internal static string DecodeText3153() {
			return textEncoding.GetString(encodedBytes,51864,84);
		}
		internal static string DecodeText3163() {
			return textEncoding.GetString(encodedBytes,49922,108);
		}
		internal static string DecodeText3173() {
			return textEncoding.GetString(encodedBytes,48364,30);
		}
		internal static string DecodeText3183() {
			return textEncoding.GetString(encodedBytes,47788,42);
		}
		internal static string DecodeText3193() {
			return textEncoding.GetString(encodedBytes,46920,34);
		}
		internal static string DecodeText3203() {
			return textEncoding.GetString(encodedBytes,46286,36);
		}
		internal static string DecodeText3213() {
			return textEncoding.GetString(encodedBytes,162434,12);
		}
		internal static string DecodeText3223() {
			return textEncoding.GetString(encodedBytes,199588,60);
		}
		internal static string DecodeText3233() {
			return textEncoding.GetString(encodedBytes,130232,78);
		}
		internal static string DecodeText3243() {
			// Reads 188 bytes, from 133352 to 133539. No shorter entry shown starts inside this
			// range.
			return textEncoding.GetString(encodedBytes,133352,188);
		}
		internal static string DecodeText3253() {
			return textEncoding.GetString(encodedBytes,129162,134);
		}
		internal static string DecodeText3263() {
			return textEncoding.GetString(encodedBytes,137652,134);
		}
		internal static string DecodeText3273() {
			return textEncoding.GetString(encodedBytes,140778,100);
		}
		internal static string DecodeText3283() {
			return textEncoding.GetString(encodedBytes,139008,74);
		}
		internal static string DecodeText3293() {
			return textEncoding.GetString(encodedBytes,143366,82);
		}
		internal static string DecodeText3303() {
			return textEncoding.GetString(encodedBytes,141974,38);
		}
		internal static string DecodeText3313() {
			return textEncoding.GetString(encodedBytes,271452,40);
		}
		internal static string DecodeText3323() {
			return textEncoding.GetString(encodedBytes,271802,30);
		}
		internal static string DecodeText3333() {
			return textEncoding.GetString(encodedBytes,270172,98);
		}
		internal static string DecodeText3343() {
			return textEncoding.GetString(encodedBytes,268376,78);
		}
		internal static string DecodeText3353() {
			return textEncoding.GetString(encodedBytes,28644,26);
		}
		internal static string DecodeText3363() {
			return textEncoding.GetString(encodedBytes,28156,46);
		}
		internal static string DecodeText3373() {
			return textEncoding.GetString(encodedBytes,27328,30);
		}
		internal static string DecodeText3383() {
			return textEncoding.GetString(encodedBytes,26680,76);
		}
		internal static string DecodeText3393() {
			return textEncoding.GetString(encodedBytes,25496,76);
		}
		internal static string DecodeText3403() {
			return textEncoding.GetString(encodedBytes,24440,72);
		}
		internal static string DecodeText3413() {
			return textEncoding.GetString(encodedBytes,23190,72);
		}
		internal static string DecodeText3423() {
			return textEncoding.GetString(encodedBytes,21912,92);
		}
		internal static string DecodeText3434() {
			return textEncoding.GetString(encodedBytes,209898,66);
		}
		internal static string DecodeText3443() {
			return textEncoding.GetString(encodedBytes,16864,62);
		}
		internal static string DecodeText3453() {
			return textEncoding.GetString(encodedBytes,15952,114);
		}
		internal static string DecodeText3463() {
			return textEncoding.GetString(encodedBytes,14110,136);
		}
		internal static string DecodeText3473() {
			return textEncoding.GetString(encodedBytes,255482,142);
		}
		internal static string DecodeText3483() {
			return textEncoding.GetString(encodedBytes,9094,82);
		}
		internal static string DecodeText3493() {
			return textEncoding.GetString(encodedBytes,7736,70);
		}
		internal static string DecodeText3503() {
			return textEncoding.GetString(encodedBytes,6472,72);
		}
		internal static string DecodeText3513() {
			return textEncoding.GetString(encodedBytes,5230,86);
		}
		internal static string DecodeText3523() {
			return textEncoding.GetString(encodedBytes,3844,96);
		}
		internal static string DecodeText3533() {
			return textEncoding.GetString(encodedBytes,1772,98);
		}
		internal static string DecodeText3543() {
			// The range 78 to 139 holds the ranges of three other methods: DecodeText0943 at 98 to
			// 107, DecodeText2133 at 130 to 131, and DecodeText0363 at 134 to 135. Changing bytes
			// here can change all four results.
			return textEncoding.GetString(encodedBytes,78,62);
		}
		internal static string DecodeText3553() {
			// Ends at byte 297955, the highest end of any range in this class. encodedBytes must
			// hold at least 297956 bytes, or this call throws ArgumentOutOfRangeException.
			return textEncoding.GetString(encodedBytes,297886,70);
		}
		internal static string DecodeText3563() {
			return textEncoding.GetString(encodedBytes,296874,80);
		}
		internal static string DecodeText3573() {
			return textEncoding.GetString(encodedBytes,295568,74);
		}
		internal static string DecodeText3583() {
			return textEncoding.GetString(encodedBytes,263632,80);
		}
		internal static string DecodeText3593() {
			return textEncoding.GetString(encodedBytes,122884,94);
		}
		internal static string DecodeText3603() {
			return textEncoding.GetString(encodedBytes,291542,96);
		}
		internal static string DecodeText3613() {
			return textEncoding.GetString(encodedBytes,289536,74);
		}
		internal static string DecodeText3623() {
			return textEncoding.GetString(encodedBytes,288276,88);
		}
		internal static string DecodeText3633() {
			return textEncoding.GetString(encodedBytes,287024,86);
		}
		internal static string DecodeText3643() {
			// Reads bytes 285392 to 285459. DecodeText2303 starts at 285460, the next byte.
			return textEncoding.GetString(encodedBytes,285392,68);
		}
		internal static string DecodeText3653() {
			return textEncoding.GetString(encodedBytes,284232,72);
		}
		internal static string DecodeText3663() {
			return textEncoding.GetString(encodedBytes,282630,90);
		}
		internal static string DecodeText3673() {
			return textEncoding.GetString(encodedBytes,277690,46);
		}
		internal static string DecodeText3683() {
			return textEncoding.GetString(encodedBytes,276724,60);
		}
		internal static string DecodeText3693() {
			return textEncoding.GetString(encodedBytes,275924,44);
		}
		internal static string DecodeText3703() {
			// Starts at 33418, right after DecodeText0383, whose 46 bytes from 33372 end at 33417.
			return textEncoding.GetString(encodedBytes,33418,106);
		}
		internal static string DecodeText3713() {
			return textEncoding.GetString(encodedBytes,264432,56);
		}
		internal static string DecodeText3723() {
			return textEncoding.GetString(encodedBytes,272614,30);
		}
		internal static string DecodeText373() {
			// Reads bytes 111946 to 111971. This sits between DecodeText0673, which ends at
			// 111573, and DecodeText2253, which starts at 112158.
			return textEncoding.GetString(encodedBytes,111946,26);
		}
		internal static string DecodeText374() {
			// Reads 98 bytes, from 175392 to 175489. This lies after DecodeText0203 ends at 174219
			// and before DecodeText1973 starts at 176154.
			return textEncoding.GetString(encodedBytes,175392,98);
		}
		internal static string DecodeText375() {
			// Reads bytes 195298 to 195361. This lies after DecodeText1593 ends at 193985 and
			// before DecodeText1623 starts at 197170.
			return textEncoding.GetString(encodedBytes,195298,64);
		}
	}
}
