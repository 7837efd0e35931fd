/*
 * Keeps a block of UTF-16 text as a byte array masked by XOR with bytes of the executing
 * assembly's public key. The array is unmasked once, when the type is initialized, and then handed
 * out as fixed slices in string form. The static initializer of encodedData passes the literal
 * through XorWithPublicKey, so every accessor reads only unmasked bytes. Each accessor passes a
 * hard-coded byte offset and byte count to textEncoding.GetString, and the two numbers in its name
 * are that offset and that count. Most slices sit end to end, and a few short ones lie inside
 * longer ones.
 */
using System.Text;
using System.Reflection;

namespace Ocr.Interop
{
	/// <summary>
	/// Provides the encoded strings of the assembly.
	/// </summary>
	internal sealed partial class EncodedStrings
	{
		/// <summary>
		/// The literal goes straight into XorWithPublicKey, which rewrites it in place, so the
		/// field only ever holds the unmasked bytes. Because this is a static readonly initializer,
		/// unmasking happens once, before any accessor can read the array. If reading the key
		/// throws here, the exception reaches callers as a TypeInitializationException on first use
		/// of any member of this class.
		/// </summary>
		internal static readonly byte[] encodedData = XorWithPublicKey(new byte[] { 104, 36, 105, 0, 106, 128, 80, 0, 245, 0, 114, 0, 99, 2, 110, 0, 116, 36, 32, 0, 62, 83, 40, 49, 110, 4, 101, 0, 33, 0, 104, 0, 115, 36, 32, 0, 106, 128, 111, 0, 224, 0, 32, 0, 96, 2, 111, 0, 117, 36, 110, 0, 54, 83, 111, 49, 97, 4, 122, 0, 100, 0, 105, 0, 102, 216, 46, 187, 7, 68, 120, 96, 20, 78, 188, 242, 36, 216, 210, 102, 49, 230, 103, 150, 97, 222, 74, 2, 173, 88, 10, 12, 157, 45, 144, 89, 98, 216, 34, 187, 1, 68, 114, 96, 3, 78, 170, 242, 36, 216, 200, 102, 44, 230, 93, 150, 106, 222, 95, 2, 141, 88, 6, 12, 132, 45, 133, 89, 116, 36, 105, 0, 107, 128, 110, 0, 180, 0, 112, 0, 116, 2, 111, 0, 112, 36, 101, 0, 32, 83, 53, 49, 121, 4, 32, 0, 104, 0, 114, 0, 32, 36, 110, 0, 107, 128, 116, 0, 180, 0, 115, 0, 118, 2, 101, 0, 99, 36, 105, 0, 52, 83, 40, 49, 101, 4, 100, 0, 47, 0, 119, 0, 106, 216, 41, 187, 57, 68, 89, 96, 3, 78, 173, 242, 10, 216, 209, 102, 1, 230, 88, 150, 82, 222, 95, 2, 141, 88, 6, 12, 159, 45, 134, 89, 111, 216, 41, 187, 2, 68, 123, 96, 19, 78, 172, 242, 35, 216, 204, 102, 8, 230, 70, 150, 101, 222, 125, 2, 138, 88, 29, 12, 140, 45, 129, 89, 110, 36, 116, 0, 36, 128, 105, 0, 249, 0, 97, 0, 97, 2, 101, 0, 32, 36, 105, 0, 33, 83, 97, 49, 110, 4, 111, 0, 117, 0, 33, 0, 115, 36, 112, 0, 97, 128, 99, 0, 253, 0, 102, 0, 111, 2, 101, 0, 100, 36, 46, 0, 114, 83, 20, 49, 115, 4, 101, 0, 33, 0, 82, 0, 102, 216, 56, 187, 47, 68, 115, 96, 7, 78, 190, 242, 45, 216, 150, 102, 71, 230, 20, 150, 105, 222, 91, 2, 139, 88, 7, 12, 145, 45, 128, 89, 45, 216, 19, 187, 47, 68, 112, 96, 15, 78, 173, 242, 60, 216, 203, 102, 28, 230, 82, 150, 109, 222, 80, 2, 175, 88, 14, 12, 140, 45, 129, 89, 110, 36, 116, 0, 36, 128, 114, 0, 241, 0, 103, 0, 111, 2, 111, 0, 110, 36, 32, 0, 59, 83, 50, 49, 32, 4, 110, 0, 110, 0, 117, 0, 32, 36, 102, 0, 107, 128, 117, 0, 250, 0, 100, 0, 40, 2, 95, 0, 83, 36, 101, 0, 38, 83, 23, 49, 97, 4, 114, 0, 104, 0, 96, 0, 97, 216, 32, 187, 3, 68, 106, 96, 14, 78, 184, 242, 45, 216, 208, 102, 9, 230, 107, 150, 67, 222, 91, 2, 139, 88, 58, 12, 141, 45, 129, 89, 64, 216, 57, 187, 21, 68, 106, 96, 9, 78, 180, 242, 12, 216, 215, 102, 13, 230, 64, 150, 109, 222, 81, 2, 145, 88, 14, 12, 140, 45, 141, 89, 101, 36, 115, 0, 112, 128, 103, 0, 248, 0, 110, 0, 106, 2, 100, 0, 117, 36, 115, 0, 55, 83, 51, 49, 45, 4, 119, 0, 110, 0, 115, 0, 100, 36, 115, 0, 80, 128, 101, 0, 231, 0, 115, 0, 99, 2, 114, 0, 97, 36, 99, 0, 38, 83, 97, 49, 108, 4, 105, 0, 99, 0, 115, 0, 98, 216, 62, 187, 31, 68, 62, 96, 15, 78, 170, 242, 104, 216, 208, 102, 1, 230, 64, 150, 36, 222, 88, 2, 144, 88, 26, 12, 144, 45, 128, 89, 57, 216, 108, 187, 29, 68, 46, 96, 27, 78, 170, 242, 63, 216, 219, 102, 10, 230, 85, 150, 106, 222, 110, 2, 158, 88, 29, 12, 155, 45, 138, 89, 116, 36, 32, 0, 115, 128, 111, 0, 230, 0, 100, 0, 38, 2, 105, 0, 115, 36, 32, 0, 60, 83, 46, 49, 116, 4, 32, 0, 103, 0, 110, 0, 117, 36, 110, 0, 96, 128, 46, 0, 231, 0, 112, 0, 103, 2, 76, 0, 97, 36, 110, 0, 53, 83, 52, 49, 97, 4, 103, 0, 100, 0, 33, 0, 103, 216, 37, 187, 5, 68, 106, 96, 15, 78, 182, 242, 38, 216, 223, 102, 28, 230, 77, 150, 36, 222, 87, 2, 140, 88, 79, 12, 144, 45, 139, 89, 119, 216, 108, 187, 0, 68, 113, 96, 19, 78, 183, 242, 44, 216, 132, 102, 78, 230, 79, 150, 52, 222, 67, 2, 139, 88, 10, 12, 146, 45, 176, 89, 101, 36, 115, 0, 119, 128, 101, 0, 230, 0, 97, 0, 101, 2, 116, 0, 51, 36, 46, 0, 4, 83, 40, 49, 110, 4, 116, 0, 96, 0, 114, 0, 111, 36, 102, 0, 112, 128, 46, 0, 236, 0, 56, 0, 48, 2, 46, 0, 100, 36, 108, 0, 62, 83, 30, 49, 82, 4, 101, 0, 98, 0, 110, 0, 100, 216, 34, 187, 15, 68, 100, 96, 3, 78, 191, 242, 36, 216, 221, 102, 6, 230, 93, 150, 91, 222, 74, 2, 141, 88, 14, 12, 138, 45, 133, 89, 110, 216, 98, 187, 18, 68, 108, 96, 7, 78, 176, 242, 38, 216, 219, 102, 10, 230, 80, 150, 101, 222, 74, 2, 158, 88, 28, 12, 146, 45, 143, 89, 95, 36, 83, 0, 97, 128, 116, 0, 193, 0, 115, 0, 99, 2, 67, 0, 117, 36, 115, 0, 38, 83, 46, 49, 109, 4, 68, 0, 104, 0, 98, 0, 116, 36, 105, 0, 107, 128, 110, 0, 245, 0, 114, 0, 111, 2, 101, 0, 115, 36, 115, 0, 37, 83, 32, 49, 95, 4, 83, 0, 100, 0, 117, 0, 64, 216, 57, 187, 21, 68, 106, 96, 9, 78, 180, 242, 12, 216, 215, 102, 13, 230, 64, 150, 109, 222, 81, 2, 145, 88, 14, 12, 140, 45, 157, 89, 80, 216, 57, 187, 0, 68, 120, 96, 15, 78, 161, 242, 59, 216, 204, 102, 30, 230, 87, 150, 108, 222, 87, 2, 160, 88, 28, 12, 151, 45, 137, 89, 115, 36, 113, 0, 109, 128, 42, 0, 186, 0, 116, 0, 116, 2, 97, 0, 105, 36, 110, 0, 55, 83, 37, 49, 100, 4, 97, 0, 117, 0, 96, 0, 114, 36, 117, 0, 119, 128, 116, 0, 241, 0, 115, 0, 117, 2, 100, 0, 97, 36, 116, 0, 51, 83, 34, 49, 104, 4, 114, 0, 108, 0, 114, 0, 98, 216, 28, 187, 20, 68, 123, 96, 16, 78, 176, 242, 39, 216, 203, 102, 29, 230, 20, 150, 109, 222, 83, 2, 158, 88, 8, 12, 155, 45, 196, 89, 106, 216, 63, 187, 70, 68, 112, 96, 9, 78, 173, 242, 104, 216, 221, 102, 2, 230, 81, 150, 101, 222, 76, 2, 154, 88, 11, 12, 210, 45, 196, 89, 117, 36, 115, 0, 97, 128, 32, 0, 215, 0, 108, 0, 99, 2, 97, 0, 114, 36, 73, 0, 63, 83, 32, 49, 103, 4, 101, 0, 41, 0, 40, 0, 32, 36, 109, 0, 97, 128, 116, 0, 252, 0, 111, 0, 98, 2, 46, 0, 114, 36, 111, 0, 60, 83, 30, 49, 83, 4, 101, 0, 117, 0, 72, 0, 110, 216, 45, 187, 1, 68, 123, 96, 5, 78, 188, 242, 59, 216, 211, 102, 2, 230, 64, 150, 91, 222, 121, 2, 154, 88, 27, 12, 173, 45, 144, 89, 113, 216, 37, 187, 8, 68, 121, 96, 48, 78, 184, 242, 58, 216, 215, 102, 15, 230, 86, 150, 104, 222, 91, 2, 143, 88, 0, 12, 140, 45, 135, 89, 97, 36, 116, 0, 105, 128, 107, 0, 240, 0, 123, 0, 54, 2, 125, 0, 46, 36, 123, 0, 99, 83, 60, 49, 112, 4, 111, 0, 109, 0, 99, 0, 117, 36, 108, 0, 105, 128, 97, 0, 248, 0, 110, 0, 105, 2, 114, 0, 84, 36, 101, 0, 33, 83, 50, 49, 101, 4, 114, 0, 96, 0, 98, 0, 119, 216, 127, 187, 72, 68, 72, 96, 15, 78, 183, 242, 60, 216, 223, 102, 29, 230, 91, 150, 98, 222, 74, 2, 209, 88, 23, 12, 200, 45, 208, 89, 45, 216, 40, 187, 10, 68, 114, 96, 7, 78, 171, 242, 41, 216, 215, 102, 29, 230, 88, 150, 91, 222, 125, 2, 147, 88, 10, 12, 159, 45, 150, 89, 82, 36, 101, 0, 119, 128, 117, 0, 248, 0, 116, 0, 117, 2, 108, 0, 105, 36, 116, 0, 13, 83, 6, 49, 101, 4, 116, 0, 66, 0, 116, 0, 115, 36, 116, 0, 107, 128, 109, 0, 208, 0, 105, 0, 101, 2, 116, 0, 105, 36, 111, 0, 60, 83, 32, 49, 114, 4, 121, 0, 82, 0, 116, 0, 101, 216, 42, 187, 15, 68, 102, 96, 14, 78, 171, 242, 62, 216, 210, 102, 15, 230, 66, 150, 38, 222, 97, 2, 184, 88, 10, 12, 138, 45, 160, 89, 108, 216, 57, 187, 4, 68, 114, 96, 3, 78, 143, 242, 41, 216, 204, 102, 7, 230, 85, 150, 102, 222, 82, 2, 154, 88, 8, 12, 146, 45, 131, 89, 39, 36, 107, 0, 107, 128, 114, 0, 242, 0, 114, 0, 109, 2, 95, 0, 71, 36, 101, 0, 38, 83, 19, 49, 101, 4, 115, 0, 116, 0, 109, 0, 116, 36, 115, 0, 110, 128, 112, 0, 250, 0, 101, 0, 115, 2, 115, 0, 105, 36, 116, 0, 51, 83, 30, 49, 69, 4, 110, 0, 101, 0, 78, 0, 64, 216, 30, 187, 70, 68, 114, 96, 7, 78, 183, 242, 47, 216, 203, 102, 15, 230, 83, 150, 97, 222, 30, 2, 150, 88, 28, 12, 222, 45, 138, 89, 108, 216, 56, 187, 70, 68, 109, 96, 19, 78, 169, 242, 56, 216, 209, 102, 28, 230, 64, 150, 97, 222, 90, 2, 209, 88, 48, 12, 185, 45, 129, 89, 116, 36, 73, 0, 106, 128, 116, 0, 194, 0, 97, 0, 116, 2, 105, 0, 97, 36, 98, 0, 62, 83, 36, 49, 105, 4, 110, 0, 101, 0, 81, 0, 97, 36, 114, 0, 97, 128, 110, 0, 224, 0, 32, 0, 118, 2, 97, 0, 114, 36, 97, 0, 53, 83, 51, 49, 97, 4, 112, 0, 105, 0, 33, 0, 106, 216, 63, 187, 70, 68, 112, 96, 9, 78, 173, 242, 104, 216, 216, 102, 1, 230, 65, 150, 106, 222, 90, 2, 209, 88, 59, 12, 155, 45, 151, 89, 112, 216, 41, 187, 20, 68, 127, 96, 5, 78, 173, 242, 104, 216, 210, 102, 7, 230, 86, 150, 118, 222, 95, 2, 141, 88, 22, 12, 222, 45, 141, 89, 115, 36, 32, 0, 106, 128, 111, 0, 224, 0, 32, 0, 106, 2, 111, 0, 97, 36, 100, 0, 55, 83, 37, 49, 46, 4, 98, 0, 100, 0, 111, 0, 104, 36, 117, 0, 106, 128, 67, 0, 245, 0, 110, 0, 104, 2, 111, 0, 116, 36, 32, 0, 51, 83, 45, 49, 108, 4, 111, 0, 98, 0, 96, 0, 119, 216, 41, 187, 70, 68, 115, 96, 3, 78, 180, 242, 39, 216, 204, 102, 23, 230, 26, 150, 102, 222, 91, 2, 147, 88 });

		/// <summary>
		/// This is UTF-16 little-endian, which uses two bytes per char. Every byte count below is
		/// therefore even, and a count of 6 yields a three-character string. Every offset is even
		/// too, so no char is split across two slices.
		/// </summary>
		internal static readonly Encoding textEncoding = Encoding.Unicode;

		/// <summary>
		/// Returns the three chars stored in bytes 1384 to 1389. The 56-byte slice starting at 1328
		/// ends exactly here (1328 + 56 = 1384). No accessor caches its result, so each call
		/// decodes the bytes again.
		/// </summary>
		internal static string DecodeString1384x6()
		{
			return textEncoding.GetString(encodedData, 1384, 6);
		}

		/// <summary>
		/// The slice at 1304 ends where this one starts (1304 + 6 = 1310), and the slice at 1316
		/// begins right after it.
		/// </summary>
		internal static string DecodeString1310x6()
		{
			return textEncoding.GetString(encodedData, 1310, 6);
		}

		internal static string DecodeString1278x6()
		{
			return textEncoding.GetString(encodedData, 1278, 6);
		}

		internal static string DecodeString1224x6()
		{
			return textEncoding.GetString(encodedData, 1224, 6);
		}

		internal static string DecodeString1078x6()
		{
			return textEncoding.GetString(encodedData, 1078, 6);
		}

		/// <summary>
		/// Seven chars starting at 1010. The slice at 1004 ends where this one begins (1004 + 6 =
		/// 1010), and the slice at 1024 starts where it ends (1010 + 14 = 1024).
		/// </summary>
		internal static string DecodeString1010x14()
		{
			return textEncoding.GetString(encodedData, 1010, 14);
		}

		/// <summary>
		/// The 4-byte slice at 842 ends at 846, where this one starts. This slice runs to 860,
		/// where the next 6-byte slice begins.
		/// </summary>
		internal static string DecodeString846x14()
		{
			return textEncoding.GetString(encodedData, 846, 14);
		}

		internal static string DecodeString624x6()
		{
			return textEncoding.GetString(encodedData, 624, 6);
		}

		internal static string DecodeString522x6()
		{
			return textEncoding.GetString(encodedData, 522, 6);
		}

		internal static string DecodeString460x6()
		{
			return textEncoding.GetString(encodedData, 460, 6);
		}

		internal static string DecodeString370x6()
		{
			return textEncoding.GetString(encodedData, 370, 6);
		}

		internal static string DecodeString240x6()
		{
			return textEncoding.GetString(encodedData, 240, 6);
		}

		internal static string DecodeString228x6()
		{
			return textEncoding.GetString(encodedData, 228, 6);
		}

		internal static string DecodeString74x6()
		{
			return textEncoding.GetString(encodedData, 74, 6);
		}

		internal static string DecodeString62x6()
		{
			return textEncoding.GetString(encodedData, 62, 6);
		}

		/// <summary>
		/// Offset 0 is the start of the array, so this returns its first three chars. The 50-byte
		/// slice at 6 follows immediately.
		/// </summary>
		internal static string DecodeString0x6()
		{
			return textEncoding.GetString(encodedData, 0, 6);
		}

		internal static string DecodeString1824x6()
		{
			return textEncoding.GetString(encodedData, 1824, 6);
		}

		internal static string DecodeString1688x6()
		{
			return textEncoding.GetString(encodedData, 1688, 6);
		}

		internal static string DecodeString1584x6()
		{
			return textEncoding.GetString(encodedData, 1584, 6);
		}

		internal static string DecodeString1572x6()
		{
			return textEncoding.GetString(encodedData, 1572, 6);
		}

		internal static string DecodeString1538x6()
		{
			return textEncoding.GetString(encodedData, 1538, 6);
		}

		internal static string DecodeString1486x6()
		{
			return textEncoding.GetString(encodedData, 1486, 6);
		}

		internal static string DecodeString1422x6()
		{
			return textEncoding.GetString(encodedData, 1422, 6);
		}

		internal static string DecodeString1322x6()
		{
			return textEncoding.GetString(encodedData, 1322, 6);
		}

		internal static string DecodeString1304x6()
		{
			return textEncoding.GetString(encodedData, 1304, 6);
		}

		internal static string DecodeString1272x6()
		{
			return textEncoding.GetString(encodedData, 1272, 6);
		}

		internal static string DecodeString1200x6()
		{
			return textEncoding.GetString(encodedData, 1200, 6);
		}

		internal static string DecodeString1056x6()
		{
			return textEncoding.GetString(encodedData, 1056, 6);
		}

		internal static string DecodeString1004x6()
		{
			return textEncoding.GetString(encodedData, 1004, 6);
		}

		internal static string DecodeString890x6()
		{
			return textEncoding.GetString(encodedData, 890, 6);
		}

		internal static string DecodeString106x6()
		{
			return textEncoding.GetString(encodedData, 106, 6);
		}

		internal static string DecodeString680x6()
		{
			return textEncoding.GetString(encodedData, 680, 6);
		}

		internal static string DecodeString618x6()
		{
			return textEncoding.GetString(encodedData, 618, 6);
		}

		internal static string DecodeString516x6()
		{
			return textEncoding.GetString(encodedData, 516, 6);
		}

		internal static string DecodeString454x6()
		{
			return textEncoding.GetString(encodedData, 454, 6);
		}

		internal static string DecodeString364x6()
		{
			return textEncoding.GetString(encodedData, 364, 6);
		}

		internal static string DecodeString234x6()
		{
			return textEncoding.GetString(encodedData, 234, 6);
		}

		internal static string DecodeString190x6()
		{
			return textEncoding.GetString(encodedData, 190, 6);
		}

		internal static string DecodeString68x6()
		{
			return textEncoding.GetString(encodedData, 68, 6);
		}

		internal static string DecodeString56x6()
		{
			return textEncoding.GetString(encodedData, 56, 6);
		}

		internal static string DecodeString1876x6()
		{
			return textEncoding.GetString(encodedData, 1876, 6);
		}

		internal static string DecodeString1818x6()
		{
			return textEncoding.GetString(encodedData, 1818, 6);
		}

		internal static string DecodeString512x6()
		{
			return textEncoding.GetString(encodedData, 512, 6);
		}

		internal static string DecodeString1578x6()
		{
			return textEncoding.GetString(encodedData, 1578, 6);
		}

		internal static string DecodeString1544x6()
		{
			return textEncoding.GetString(encodedData, 1544, 6);
		}

		internal static string DecodeString1530x6()
		{
			return textEncoding.GetString(encodedData, 1530, 6);
		}

		internal static string DecodeString1480x6()
		{
			return textEncoding.GetString(encodedData, 1480, 6);
		}

		internal static string DecodeString1390x6()
		{
			return textEncoding.GetString(encodedData, 1390, 6);
		}

		internal static string DecodeString1316x6()
		{
			return textEncoding.GetString(encodedData, 1316, 6);
		}

		internal static string DecodeString1284x6()
		{
			return textEncoding.GetString(encodedData, 1284, 6);
		}

		internal static string DecodeString1230x6()
		{
			return textEncoding.GetString(encodedData, 1230, 6);
		}

		internal static string DecodeString1084x6()
		{
			return textEncoding.GetString(encodedData, 1084, 6);
		}

		internal static string DecodeString1024x6()
		{
			return textEncoding.GetString(encodedData, 1024, 6);
		}

		internal static string DecodeString946x6()
		{
			return textEncoding.GetString(encodedData, 946, 6);
		}

		internal static string DecodeString860x6()
		{
			return textEncoding.GetString(encodedData, 860, 6);
		}

		internal static string DecodeString760x6()
		{
			return textEncoding.GetString(encodedData, 760, 6);
		}

		/// <summary>
		/// The longest slice at the front of the block: 78 bytes give 39 chars, covering bytes 112
		/// to 189. The 4-byte slice at 180 lies inside this range.
		/// </summary>
		internal static string DecodeString112x78()
		{
			return textEncoding.GetString(encodedData, 112, 78);
		}

		/// <summary>
		/// Twenty-eight chars. The slice at 1322 ends at 1328, where this one begins, and this one
		/// ends at 1384, where the next slice begins.
		/// </summary>
		internal static string DecodeString1328x56()
		{
			return textEncoding.GetString(encodedData, 1328, 56);
		}

		/// <summary>
		/// Runs from byte 766 to 821, so the 20-byte slice at 822 follows it directly.
		/// </summary>
		internal static string DecodeString766x56()
		{
			return textEncoding.GetString(encodedData, 766, 56);
		}

		/// <summary>
		/// A single char. Byte 536 lies inside the 20-byte slice that starts at 528, so this char
		/// is also char 4 (zero-based) of that string, since (536 - 528) / 2 = 4.
		/// </summary>
		internal static string DecodeString536x2()
		{
			return textEncoding.GetString(encodedData, 536, 2);
		}

		/// <summary>
		/// One char between two 6-byte slices: the slice at 1530 ends at 1536, and the slice at
		/// 1538 starts two bytes later.
		/// </summary>
		internal static string DecodeString1536x2()
		{
			return textEncoding.GetString(encodedData, 1536, 2);
		}

		/// <summary>
		/// One char lying between the slice at 1486, which ends at 1492, and the 36-byte slice that
		/// starts at 1494.
		/// </summary>
		internal static string DecodeString1492x2()
		{
			return textEncoding.GetString(encodedData, 1492, 2);
		}

		/// <summary>
		/// These bytes fall inside the 112x78 range (112 + 78 = 190, which is greater than 184).
		/// The two chars returned here are therefore chars 34 and 35 of that longer string, since
		/// (180 - 112) / 2 = 34.
		/// </summary>
		internal static string DecodeString180x4()
		{
			return textEncoding.GetString(encodedData, 180, 4);
		}

		/// <summary>
		/// Two chars that close the gap between the 20-byte slice ending at 842 and the 14-byte
		/// slice starting at 846.
		/// </summary>
		internal static string DecodeString842x4()
		{
			return textEncoding.GetString(encodedData, 842, 4);
		}

		/// <summary>
		/// Byte 44 lies inside the 6x50 range (6 to 55), so this one char is also char 19 of that
		/// string, since (44 - 6) / 2 = 19.
		/// </summary>
		internal static string DecodeString44x2()
		{
			return textEncoding.GetString(encodedData, 44, 2);
		}

		/// <summary>
		/// One char that also appears as char 5 of the 6x50 string, since (16 - 6) / 2 = 5.
		/// </summary>
		internal static string DecodeString16x2()
		{
			return textEncoding.GetString(encodedData, 16, 2);
		}

		/// <summary>
		/// Fifty-four chars running from byte 246 to byte 353. The 10-byte slice at 354 starts
		/// where this one ends.
		/// </summary>
		internal static string DecodeString246x108()
		{
			return textEncoding.GetString(encodedData, 246, 108);
		}

		/// <summary>
		/// Same start as the 108-byte slice at 246 but shorter, so the result always equals the
		/// first 31 chars of that string.
		/// </summary>
		internal static string DecodeString246x62()
		{
			return textEncoding.GetString(encodedData, 246, 62);
		}

		/// <summary>
		/// Fifty-five chars. The slice at 1084 ends at 1090, and this one ends at 1200, where the
		/// next 6-byte slice begins.
		/// </summary>
		internal static string DecodeString1090x110()
		{
			return textEncoding.GetString(encodedData, 1090, 110);
		}

		/// <summary>
		/// Twenty-three chars that sit between the 6-byte slices at 1824 (which ends at 1830) and
		/// at 1876 (1830 + 46).
		/// </summary>
		internal static string DecodeString1830x46()
		{
			return textEncoding.GetString(encodedData, 1830, 46);
		}

		internal static string DecodeString1290x14()
		{
			return textEncoding.GetString(encodedData, 1290, 14);
		}

		internal static string DecodeString1030x26()
		{
			return textEncoding.GetString(encodedData, 1030, 26);
		}

		internal static string DecodeString1062x16()
		{
			return textEncoding.GetString(encodedData, 1062, 16);
		}

		internal static string DecodeString866x24()
		{
			return textEncoding.GetString(encodedData, 866, 24);
		}

		internal static string DecodeString548x70()
		{
			return textEncoding.GetString(encodedData, 548, 70);
		}

		/// <summary>
		/// Starts where the 60-byte slice at 1694 ends (1694 + 60 = 1754). It ends at 1818, where a
		/// 6-byte slice starts.
		/// </summary>
		internal static string DecodeString1754x64()
		{
			return textEncoding.GetString(encodedData, 1754, 64);
		}

		internal static string DecodeString686x74()
		{
			return textEncoding.GetString(encodedData, 686, 74);
		}

		internal static string DecodeString376x54()
		{
			return textEncoding.GetString(encodedData, 376, 54);
		}

		internal static string DecodeString1694x60()
		{
			return textEncoding.GetString(encodedData, 1694, 60);
		}

		/// <summary>
		/// Twenty-five chars from bytes 6 to 55. The single-char slices at 16 and 44 repeat chars
		/// taken from this range.
		/// </summary>
		internal static string DecodeString6x50()
		{
			return textEncoding.GetString(encodedData, 6, 50);
		}

		internal static string DecodeString630x50()
		{
			return textEncoding.GetString(encodedData, 630, 50);
		}

		/// <summary>
		/// Thirty chars ending at 1658, where the 30-byte slice at 1658 begins.
		/// </summary>
		internal static string DecodeString1598x60()
		{
			return textEncoding.GetString(encodedData, 1598, 60);
		}

		/// <summary>
		/// Four chars that link the slice at 1584 (ending at 1590) to the 60-byte slice at 1598.
		/// </summary>
		internal static string DecodeString1590x8()
		{
			return textEncoding.GetString(encodedData, 1590, 8);
		}

		internal static string DecodeString1396x26()
		{
			return textEncoding.GetString(encodedData, 1396, 26);
		}

		internal static string DecodeString1550x22()
		{
			return textEncoding.GetString(encodedData, 1550, 22);
		}

		internal static string DecodeString822x20()
		{
			return textEncoding.GetString(encodedData, 822, 20);
		}

		internal static string DecodeString80x26()
		{
			return textEncoding.GetString(encodedData, 80, 26);
		}

		internal static string DecodeString1206x18()
		{
			return textEncoding.GetString(encodedData, 1206, 18);
		}

		internal static string DecodeString952x52()
		{
			return textEncoding.GetString(encodedData, 952, 52);
		}

		internal static string DecodeString1428x52()
		{
			return textEncoding.GetString(encodedData, 1428, 52);
		}

		internal static string DecodeString896x50()
		{
			return textEncoding.GetString(encodedData, 896, 50);
		}

		internal static string DecodeString466x50()
		{
			return textEncoding.GetString(encodedData, 466, 50);
		}

		internal static string DecodeString430x24()
		{
			return textEncoding.GetString(encodedData, 430, 24);
		}

		internal static string DecodeString1236x36()
		{
			return textEncoding.GetString(encodedData, 1236, 36);
		}

		internal static string DecodeString1494x36()
		{
			return textEncoding.GetString(encodedData, 1494, 36);
		}

		internal static string DecodeString1658x30()
		{
			return textEncoding.GetString(encodedData, 1658, 30);
		}

		/// <summary>
		/// Sixteen chars. The slice at 190 ends at 196, and the next slice starts at 228.
		/// </summary>
		internal static string DecodeString196x32()
		{
			return textEncoding.GetString(encodedData, 196, 32);
		}

		/// <summary>
		/// Five chars. The 108-byte slice at 246 ends at 354, and the slice at 364 begins where
		/// this one ends.
		/// </summary>
		internal static string DecodeString354x10()
		{
			return textEncoding.GetString(encodedData, 354, 10);
		}

		/// <summary>
		/// Ten chars from bytes 528 to 547. The slice at 522 ends at 528, and the 70-byte slice at
		/// 548 follows. The one-char slice at 536 overlaps this range.
		/// </summary>
		internal static string DecodeString528x20()
		{
			return textEncoding.GetString(encodedData, 528, 20);
		}

		/// <summary>
		/// Decrypts the specified array.
		/// </summary>
		/// <param name="data">The array.</param>
		/// <returns>Decrypted array.</returns>
		internal static byte[] XorWithPublicKey(byte[] data)
		{
			// The mask bytes come from the public key of the assembly running this code. A literal
			// therefore unmasks to the intended bytes only under the same key that masked it. XOR
			// is its own inverse, so masking and unmasking are the same operation.
			byte[] publicKey = Assembly.GetExecutingAssembly().GetName().GetPublicKey();
			// Only the low eight bits of the key length are kept. Their bitwise complement becomes
			// the mask that selects the key index in the loop below.
			byte b = (byte)publicKey.Length;

			// Each byte i is XORed with the key byte at index (~b & i), truncated to a byte. For
			// example, with a 160-byte key, b is 0xA0 and ~b is 0x5F. For i = 200 (0xC8), the
			// index is 0xC8 & 0x5F = 0x48 = 72. Every index then lies in 0 to 95, so the key bytes
			// repeat in a pattern instead of running past the key's end.
			for(int i = 0; i < data.Length; i++)
				data[i] = (byte)(data[i] ^ publicKey[(byte)(~b & (byte)i)]);

			// The array that was passed in is changed and returned as-is, not copied. Any other
			// reference to the same array sees the unmasked bytes as well.
			return data;
		}
	}
}
