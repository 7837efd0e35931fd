using System;
using System.Text;
using System.Reflection;

namespace Interop
{
    /// <summary>
    /// Provides the encrypted strings.
    /// </summary>
    internal sealed class EncodedStrings
    {
        /// <summary>
        /// Provides the strings storage.
        /// </summary>
        private static readonly byte[] encodedData = DecodeData(new byte[]{
39, 101, 214, 45, 141, 42, 137, 84, 69, 119, 88, 186, 119, 157, 246, 110, 217, 25, 99, 100, 80, 91, 25, 73, 119, 211, 58, 99, 67, 25, 119, 247, 192, 234, 133,
158, 209, 248, 44, 137, 218, 179, 8, 225, 60, 154, 144, 89, 172, 243, 126, 72, 38, 102, 7, 102, 54, 102, 72, 102, 2, 3, 102, 3, 115, 72, 56, 72, 39, 102, 18, 
102, 21, 102, 70, 102, 21, 3, 106, 3, 35, 6, 99, 6, 101, 148, 253, 148, 226, 4, 97, 4, 96, 0, 32, 0, 101, 6, 116, 6, 115, 148, 224, 148, 228, 4, 101, 4, 71, 0, 
46, 0, 100, 6, 99, 6, 114, 148, 230, 148, 245, 4, 112, 4, 119, 0, 32, 0, 115, 6, 111, 6, 38, 148, 241, 148, 247, 4, 109, 4, 114, 0, 101, 0, 100, 72, 104, 72, 
38, 102, 3, 102, 14, 102, 17, 102, 70, 3, 119, 3, 98, 72, 37, 72, 58, 102, 9, 102, 0, 102, 70, 102, 2, 3, 102, 3, 113, 72, 33, 72, 59, 102, 3, 102, 2, 102, 70, 
102, 3, 3, 100, 3, 109, 72, 41, 72, 32, 102, 5, 102, 70, 102, 18, 102, 9, 3, 109, 3, 109, 6, 103, 6, 69, 148, 186, 148, 240, 4, 97, 4, 112, 0, 114, 0, 97, 6, 
114, 6, 117, 148, 180, 148, 224, 4, 107, 4, 106, 0, 32, 0, 115, 6, 111, 6, 38, 148, 243, 148, 250, 4, 109, 4, 118, 0, 117, 0, 116, 6, 118, 6, 103, 148, 247, 148, 
180, 4, 97, 4, 99, 0, 97, 0, 109, 72, 1, 72, 102, 102, 18, 102, 7, 102, 11, 102, 20, 3, 108, 3, 101, 72, 104, 72, 58, 102, 3, 102, 2, 102, 7, 102, 3, 3, 107, 3,
35, 72, 39, 72, 46, 102, 8, 102, 15, 102, 70, 102, 9, 3, 102, 3, 103, 72, 33, 72, 62, 102, 70, 102, 2, 102, 3, 102, 18, 3, 113, 3, 108, 6, 118, 6, 118, 148, 225,
148, 231, 4, 106, 4, 81, 0, 108, 0, 108, 6, 105, 6, 84, 148, 237, 148, 224, 4, 109, 4, 104, 0, 97, 0, 117, 6, 87, 6, 99, 148, 243, 148, 245, 4, 105, 4, 77, 0, 46,
0, 125, 6, 54, 6, 125, 148, 180, 148, 174, 4, 112, 4, 101, 0, 109, 0, 114, 72, 39, 72, 46, 102, 70, 102, 9, 102, 0, 102, 8, 3, 106, 3, 35, 72, 39, 72, 45, 102,
2, 102, 15, 102, 16, 102, 70, 3, 103, 3, 102, 72, 60, 72, 58, 102, 9, 102, 22, 102, 22, 102, 19, 3, 112, 3, 109, 72, 29, 72, 38, 102, 15, 102, 7, 102, 33, 102,
72, 3, 100, 3, 109, 6, 111, 6, 109, 148, 241, 148, 241, 4, 119, 4, 36, 0, 116, 0, 114, 6, 105, 6, 118, 148, 228, 148, 225, 4, 119, 4, 36, 0, 116, 0, 111, 6, 104,
6, 38, 148, 231, 148, 241, 4, 107, 4, 96, 0, 32, 0, 109, 6, 103, 6, 99, 148, 230, 148, 224, 4, 119, 4, 36, 0, 101, 0, 104, 72, 28, 72, 102, 102, 1, 102, 8, 102,
15, 102, 2, 3, 98, 3, 102, 72, 58, 72, 104, 102, 18, 102, 20, 102, 9, 102, 22, 3, 115, 3, 118, 72, 59, 72, 104, 102, 18, 102, 9, 102, 8, 102, 70, 3, 112, 3, 102,
72, 39, 72, 44, 102, 70, 102, 11, 102, 7, 102, 3, 3, 113, 3, 119, 6, 85, 6, 47, 148, 233, 148, 164, 4, 127, 4, 57, 0, 114, 0, 111, 6, 116, 6, 116, 148, 209, 148,
188, 4, 36, 4, 105, 0, 97, 0, 101, 6, 116, 6, 114, 148, 231, 148, 180, 4, 107, 4, 97, 0, 100, 0, 105, 6, 112, 6, 38, 148, 230, 148, 241, 4, 96, 4, 106, 0, 101,
0, 114, 72, 104, 72, 60, 102, 9, 102, 8, 102, 8, 102, 7, 3, 64, 3, 119, 72, 36, 72, 33, 102, 50, 102, 11, 102, 7, 102, 3, 3, 113, 3, 119, 72, 59, 72, 102, 102,
2, 102, 3, 102, 18, 102, 20, 3, 98, 3, 119, 72, 59, 72, 104, 102, 18, 102, 9, 102, 8, 102, 70, 3, 112, 3, 106, 6, 38, 6, 99, 148, 247, 148, 253, 4, 114, 4, 97,
0, 100, 0, 32, 6, 99, 6, 116, 148, 225, 148, 224, 4, 116, 4, 101, 0, 67, 0, 108, 6, 105, 6, 116, 148, 224, 148, 250, 4, 107, 4, 71, 0, 97, 0, 114, 6, 99, 6, 107,
148, 245, 148, 215, 4, 101, 4, 105, 0, 109, 0, 97, 72, 15, 72, 102, 102, 3, 102, 11, 102, 7, 102, 8, 3, 35, 3, 98, 72, 58, 72, 45, 102, 11, 102, 7, 102, 5, 102,
70, 3, 100, 3, 109, 72, 39, 72, 58, 102, 49, 102, 53, 102, 54, 102, 32, 3, 35, 3, 126, 72, 120, 72, 46, 102, 92, 102, 84, 102, 29, 102, 70, 3, 47, 3, 126, 6, 55,
6, 125, 148, 236, 148, 233, 4, 52, 4, 127, 0, 46, 0, 100, 6, 99, 6, 114, 148, 230, 148, 245, 4, 112, 4, 119, 0, 32, 0, 115, 6, 111, 6, 38, 148, 230, 148, 251,
4, 112, 4, 109, 0, 110, 0, 111, 6, 75, 6, 107, 148, 251, 148, 251, 4, 94, 4, 42, 0, 119, 0, 111, 72, 38, 72, 104, 102, 2, 102, 3, 102, 18, 102, 20, 3, 98, 3,
119, 72, 59, 72, 104, 102, 21, 102, 15, 102, 70, 102, 3, 3, 113, 3, 118, 72, 60, 72, 56, 102, 7, 102, 5, 102, 70, 102, 3, 3, 100, 3, 98, 72, 37, 72, 1, 102, 72,
102, 1, 102, 8, 102, 15, 3, 119, 3, 106, 6, 116, 6, 113, 148, 180, 148, 224, 4, 118, 4, 107, 0, 112, 0, 112, 6, 115, 6, 117, 148, 180, 148, 224, 4, 107, 4, 106,
0, 32, 0, 115, 6, 99, 6, 105, 148, 240, 148, 180, 4, 105, 4, 101, 0, 101, 0, 114, 6, 114, 6, 85, 148, 241, 148, 225, 4, 76, 4, 42, 0, 100, 0, 101, 72, 60, 72,
58, 102, 7, 102, 18, 102, 21, 102, 70, 3, 122, 3, 103, 72, 41, 72, 45, 102, 20, 102, 10, 102, 7, 102, 70, 3, 112, 3, 106, 72, 104, 72, 41, 102, 20, 102, 3, 102,
11, 102, 7, 3, 64, 3, 112, 72, 59, 72, 45, 102, 8, 102, 18, 102, 14, 102, 1, 3, 106, 3, 113, 6, 68, 6, 99, 148, 225, 148, 248, 4, 101, 4, 82, 0, 110, 0, 111, 6,
111, 6, 114, 148, 245, 148, 230, 4, 113, 4, 112, 0, 97, 0, 83, 6, 99, 6, 116, 148, 225, 148, 231, 4, 107, 4, 116, 0, 120, 0, 69, 6, 105, 6, 114, 148, 225, 148,
213, 4, 97, 4, 118, 0, 117, 0, 116, 72, 56, 72, 41, 102, 37, 102, 9, 102, 3, 102, 2, 3, 106, 3, 85, 72, 32, 72, 60, 102, 7, 102, 54, 102, 3, 102, 5, 3, 106, 3,
117, 72, 45, 72, 12, 102, 3, 102, 10, 102, 4, 102, 7, 3, 109, 3, 70, 72, 58, 72, 39, 102, 10, 102, 9, 102, 37, 102, 3, 3, 110, 3, 98, 6, 72, 6, 103, 148, 230, 148,
241, 4, 105, 4, 101, 0, 67, 0, 46, 6, 110, 6, 114, 148, 245, 148, 228, 4, 36, 4, 101, 0, 114, 0, 101, 6, 107, 6, 103, 148, 247, 148, 180, 4, 99, 4, 106, 0, 111,
0, 114, 6, 81, 6, 99, 148, 249, 148, 245, 4, 74, 4, 125, 0, 108, 0, 100, 72, 38, 72, 45, 102, 15, 102, 20, 102, 32, 102, 21, 3, 112, 3, 102, 72, 38, 72, 56, 102,
20, 102, 7, 102, 14, 102, 53, 3, 45, 3, 112, 72, 47, 72, 38, 102, 15, 102, 18, 102, 18, 102, 3, 3, 112, 3, 35, 72, 41, 72, 58, 102, 3, 102, 11, 102, 7, 102, 5,
3, 35, 3, 100, 6, 104, 6, 105, 148, 230, 148, 195, 4, 119, 4, 113, 0, 99, 0, 111, 6, 64, 6, 47, 148, 233, 148, 167, 4, 127, 4, 57, 0, 98, 0, 32, 6, 42, 6, 123,
148, 166, 148, 239, 4, 57, 4, 118, 0, 32, 0, 44, 6, 123, 6, 55, 148, 239, 148, 169, 4, 112, 4, 36, 0, 44, 0, 125, 72, 120, 72, 51, 102, 91, 102, 10, 102, 78,
102, 21, 3, 100, 3, 109, 72, 33, 72, 60, 102, 18, 102, 3, 102, 53, 102, 7, 3, 113, 3, 102, 72, 37, 72, 41, 102, 37, 102, 17, 102, 9, 102, 14, 3, 80, 3, 119, 72,
43, 72, 45, 102, 20, 102, 15, 102, 34, 102, 72, 3, 103, 3, 102, 6, 114, 6, 101, 148, 241, 148, 250, 4, 106, 4, 107, 0, 99, 0, 115, 6, 111, 6, 98, 148, 180, 148,
231, 4, 109, 4, 36, 0, 101, 0, 99, 6, 111, 6, 112, 148, 241, 148, 240, 4, 36, 4, 97, 0, 114, 0, 117, 6, 114, 6, 118, 148, 245, 148, 215, 4, 118, 4, 97, 0, 98, 0,
98, 72, 41, 72, 58, 102, 33, 102, 3, 102, 10, 102, 22, 3, 110, 3, 98, 72, 27, 72, 59, 102, 15, 102, 20, 102, 47, 102, 14, 3, 119, 3, 98, 72, 24, 72, 41, 102, 20,
102, 3, 102, 11, 102, 7, 3, 64, 3, 109, 72, 39, 72, 33, 102, 18, 102, 7, 102, 21, 102, 8, 3, 102, 3, 115, 6, 107, 6, 105, 148, 215, 148, 224, 4, 108, 4, 99, 0,
105, 0, 108, 6, 109, 6, 101, 148, 245, 148, 214, 4, 112, 4, 119, 0, 97, 0, 114, 6, 114, 6, 104, 148, 251, 148, 215, 4, 97, 4, 103, 0, 110, 0, 97, 6, 106, 6, 103,
148, 214, 148, 241, 4, 112, 4, 109, 0, 104, 0, 87, 243, 17, 190, 100, 172, 3, 168, 37, 185, 179, 99, 8, 78, 88, 148, 84, 7, 247, 162, 98, 88, 12, 116, 34, 181,
8, 28, 241, 157, 141, 237
        });

        /// <summary>
        /// The encoding.
        /// </summary>
        private static readonly Encoding textEncoding = Encoding.Unicode;

        /// <summary>
        /// Gets the text stored at offset 312.
        /// </summary>
        internal static string DecodeTextAt312()
        {
            // 22 characters in bytes 312 to 355. Lengths are always even because UTF-16 uses two
            // bytes per character.
            return textEncoding.GetString(encodedData, 312, 44);
        }

        /// <summary>
        /// Gets the text stored at offset 564.
        /// </summary>
        internal static string DecodeTextAt564()
        {
            // 5 characters, bytes 564 to 573.
            return textEncoding.GetString(encodedData, 564, 10);
        }

        /// <summary>
        /// Gets the text stored at offset 520.
        /// </summary>
        internal static string DecodeTextAt520()
        {
            // 4 characters, bytes 520 to 527.
            return textEncoding.GetString(encodedData, 520, 8);
        }

        /// <summary>
        /// Gets the text stored at offset 528.
        /// </summary>
        internal static string DecodeTextAt528()
        {
            // 8 characters, bytes 528 to 543.
            return textEncoding.GetString(encodedData, 528, 16);
        }

        /// <summary>
        /// Gets the text stored at offset 302.
        /// </summary>
        internal static string DecodeTextAt302()
        {
            // 5 characters, bytes 302 to 311.
            return textEncoding.GetString(encodedData, 302, 10);
        }

        /// <summary>
        /// Gets the text stored at offset 102.
        /// </summary>
        internal static string DecodeTextAt102()
        {
            // 4 characters, bytes 102 to 109.
            return textEncoding.GetString(encodedData, 102, 8);
        }

        /// <summary>
        /// Gets the text stored at offset 1624.
        /// </summary>
        internal static string DecodeTextAt1624()
        {
            // 3 characters, bytes 1624 to 1629. This slice ends highest, so the decoded data must
            // hold at least 1630 bytes or GetString throws.
            return textEncoding.GetString(encodedData, 1624, 6);
        }

        /// <summary>
        /// Gets the text stored at offset 1324.
        /// </summary>
        internal static string DecodeTextAt1324()
        {
            // 4 characters, bytes 1324 to 1331.
            return textEncoding.GetString(encodedData, 1324, 8);
        }

        /// <summary>
        /// Gets the text stored at offset 1002.
        /// </summary>
        internal static string DecodeTextAt1002()
        {
            // 4 characters, bytes 1002 to 1009.
            return textEncoding.GetString(encodedData, 1002, 8);
        }

        /// <summary>
        /// Gets the text stored at offset 774.
        /// </summary>
        internal static string DecodeTextAt774()
        {
            // 4 characters, bytes 774 to 781.
            return textEncoding.GetString(encodedData, 774, 8);
        }

        /// <summary>
        /// Gets the text stored at offset 904.
        /// </summary>
        internal static string DecodeTextAt904()
        {
            // 13 characters, bytes 904 to 929.
            return textEncoding.GetString(encodedData, 904, 26);
        }

        /// <summary>
        /// Gets the text stored at offset 40.
        /// </summary>
        internal static string DecodeTextAt40()
        {
            // 21 characters, bytes 40 to 81.
            return textEncoding.GetString(encodedData, 40, 42);
        }

        /// <summary>
        /// Gets the text stored at offset 574.
        /// </summary>
        internal static string DecodeTextAt574()
        {
            // 10 characters, bytes 574 to 593.
            return textEncoding.GetString(encodedData, 574, 20);
        }

        /// <summary>
        /// Gets the text stored at offset 454.
        /// </summary>
        internal static string DecodeTextAt454()
        {
            // 11 characters, bytes 454 to 475.
            return textEncoding.GetString(encodedData, 454, 22);
        }

        /// <summary>
        /// Gets the text stored at offset 24.
        /// </summary>
        internal static string DecodeTextAt24()
        {
            // 8 characters, bytes 24 to 39.
            return textEncoding.GetString(encodedData, 24, 16);
        }

        /// <summary>
        /// Gets the text stored at offset 1222.
        /// </summary>
        internal static string DecodeTextAt1222()
        {
            // 4 characters, bytes 1222 to 1229.
            return textEncoding.GetString(encodedData, 1222, 8);
        }

        /// <summary>
        /// Gets the text stored at offset 894.
        /// </summary>
        internal static string DecodeTextAt894()
        {
            // 5 characters, bytes 894 to 903.
            return textEncoding.GetString(encodedData, 894, 10);
        }

        /// <summary>
        /// Gets the text stored at offset 646.
        /// </summary>
        internal static string DecodeTextAt646()
        {
            // 3 characters, bytes 646 to 651.
            return textEncoding.GetString(encodedData, 646, 6);
        }

        /// <summary>
        /// Gets the text stored at offset 544.
        /// </summary>
        internal static string DecodeTextAt544()
        {
            // 10 characters, bytes 544 to 563.
            return textEncoding.GetString(encodedData, 544, 20);
        }

        /// <summary>
        /// Gets the text stored at offset 356.
        /// </summary>
        internal static string DecodeTextAt356()
        {
            // 9 characters, bytes 356 to 373.
            return textEncoding.GetString(encodedData, 356, 18);
        }

        /// <summary>
        /// Gets the text stored at offset 0.
        /// </summary>
        internal static string DecodeTextAt0()
        {
            // 12 characters, bytes 0 to 23. The slices tile the data end to end without gaps or
            // overlap.
            return textEncoding.GetString(encodedData, 0, 24);
        }

        /// <summary>
        /// Gets the text stored at offset 1300.
        /// </summary>
        internal static string DecodeTextAt1300()
        {
            // 12 characters, bytes 1300 to 1323.
            return textEncoding.GetString(encodedData, 1300, 24);
        }

        /// <summary>
        /// Gets the text stored at offset 1332.
        /// </summary>
        internal static string DecodeTextAt1332()
        {
            // 37 characters, bytes 1332 to 1405.
            return textEncoding.GetString(encodedData, 1332, 74);
        }

        /// <summary>
        /// Gets the text stored at offset 1010.
        /// </summary>
        internal static string DecodeTextAt1010()
        {
            // 38 characters, bytes 1010 to 1085.
            return textEncoding.GetString(encodedData, 1010, 76);
        }

        /// <summary>
        /// Gets the text stored at offset 496.
        /// </summary>
        internal static string DecodeTextAt496()
        {
            // 12 characters, bytes 496 to 519.
            return textEncoding.GetString(encodedData, 496, 24);
        }

        /// <summary>
        /// Gets the text stored at offset 110.
        /// </summary>
        internal static string DecodeTextAt110()
        {
            // 13 characters, bytes 110 to 135.
            return textEncoding.GetString(encodedData, 110, 26);
        }

        /// <summary>
        /// Gets the text stored at offset 476.
        /// </summary>
        internal static string DecodeTextAt476()
        {
            // 10 characters, bytes 476 to 495.
            return textEncoding.GetString(encodedData, 476, 20);
        }

        /// <summary>
        /// Gets the text stored at offset 136.
        /// </summary>
        internal static string DecodeTextAt136()
        {
            // 31 characters, bytes 136 to 197.
            return textEncoding.GetString(encodedData, 136, 62);
        }

        /// <summary>
        /// Gets the text stored at offset 1572.
        /// </summary>
        internal static string DecodeTextAt1572()
        {
            // 26 characters, bytes 1572 to 1623.
            return textEncoding.GetString(encodedData, 1572, 52);
        }

        /// <summary>
        /// Gets the text stored at offset 594.
        /// </summary>
        internal static string DecodeTextAt594()
        {
            // 26 characters, bytes 594 to 645.
            return textEncoding.GetString(encodedData, 594, 52);
        }

        /// <summary>
        /// Gets the text stored at offset 990.
        /// </summary>
        internal static string DecodeTextAt990()
        {
            // 6 characters, bytes 990 to 1001.
            return textEncoding.GetString(encodedData, 990, 12);
        }

        /// <summary>
        /// Gets the text stored at offset 1150.
        /// </summary>
        internal static string DecodeTextAt1150()
        {
            // 36 characters, bytes 1150 to 1221.
            return textEncoding.GetString(encodedData, 1150, 72);
        }

        /// <summary>
        /// Gets the text stored at offset 1086.
        /// </summary>
        internal static string DecodeTextAt1086()
        {
            // 32 characters, bytes 1086 to 1149.
            return textEncoding.GetString(encodedData, 1086, 64);
        }

        /// <summary>
        /// Gets the text stored at offset 198.
        /// </summary>
        internal static string DecodeTextAt198()
        {
            // 24 characters, bytes 198 to 245.
            return textEncoding.GetString(encodedData, 198, 48);
        }

        /// <summary>
        /// Gets the text stored at offset 434.
        /// </summary>
        internal static string DecodeTextAt434()
        {
            // 10 characters, bytes 434 to 453.
            return textEncoding.GetString(encodedData, 434, 20);
        }

        /// <summary>
        /// Gets the text stored at offset 858.
        /// </summary>
        internal static string DecodeTextAt858()
        {
            // 18 characters, bytes 858 to 893.
            return textEncoding.GetString(encodedData, 858, 36);
        }

        /// <summary>
        /// Gets the text stored at offset 82.
        /// </summary>
        internal static string DecodeTextAt82()
        {
            // 10 characters, bytes 82 to 101.
            return textEncoding.GetString(encodedData, 82, 20);
        }

        /// <summary>
        /// Gets the text stored at offset 398.
        /// </summary>
        internal static string DecodeTextAt398()
        {
            // 18 characters, bytes 398 to 433.
            return textEncoding.GetString(encodedData, 398, 36);
        }

        /// <summary>
        /// Gets the text stored at offset 652.
        /// </summary>
        internal static string DecodeTextAt652()
        {
            // 32 characters, bytes 652 to 715.
            return textEncoding.GetString(encodedData, 652, 64);
        }

        /// <summary>
        /// Gets the text stored at offset 374.
        /// </summary>
        internal static string DecodeTextAt374()
        {
            // 12 characters, bytes 374 to 397.
            return textEncoding.GetString(encodedData, 374, 24);
        }

        /// <summary>
        /// Gets the text stored at offset 1406.
        /// </summary>
        internal static string DecodeTextAt1406()
        {
            // 31 characters, bytes 1406 to 1467.
            return textEncoding.GetString(encodedData, 1406, 62);
        }

        /// <summary>
        /// Gets the text stored at offset 716.
        /// </summary>
        internal static string DecodeTextAt716()
        {
            // 29 characters, bytes 716 to 773.
            return textEncoding.GetString(encodedData, 716, 58);
        }

        /// <summary>
        /// Gets the text stored at offset 820.
        /// </summary>
        internal static string DecodeTextAt820()
        {
            // 19 characters, bytes 820 to 857.
            return textEncoding.GetString(encodedData, 820, 38);
        }

        /// <summary>
        /// Gets the text stored at offset 1230.
        /// </summary>
        internal static string DecodeTextAt1230()
        {
            // 35 characters, bytes 1230 to 1299.
            return textEncoding.GetString(encodedData, 1230, 70);
        }

        /// <summary>
        /// Gets the text stored at offset 930.
        /// </summary>
        internal static string DecodeTextAt930()
        {
            // 30 characters, bytes 930 to 989.
            return textEncoding.GetString(encodedData, 930, 60);
        }

        /// <summary>
        /// Gets the text stored at offset 1468.
        /// </summary>
        internal static string DecodeTextAt1468()
        {
            // 52 characters, bytes 1468 to 1571.
            return textEncoding.GetString(encodedData, 1468, 104);
        }

        /// <summary>
        /// Gets the text stored at offset 246.
        /// </summary>
        internal static string DecodeTextAt246()
        {
            // 28 characters, bytes 246 to 301.
            return textEncoding.GetString(encodedData, 246, 56);
        }

        /// <summary>
        /// Gets the text stored at offset 782.
        /// </summary>
        internal static string DecodeTextAt782()
        {
            // 19 characters, bytes 782 to 819.
            return textEncoding.GetString(encodedData, 782, 38);
        }

        /// <summary>
        /// Decodes the strings storage using the public key of the executing assembly.
        /// </summary>
        /// <param name="data">Encoded data.</param>
        /// <returns>Decoded data.</returns>
        private static byte[] DecodeData(byte[] data)
        {
            // This reverses the passed array in place, so every later index counts from the end of
            // the literal.
            Array.Reverse(data);
            // The key comes from the assembly's strong name. Signing with a different key changes
            // every decoded byte, so text comes out wrong, often with no exception.
            byte[] publicKey = Assembly.GetExecutingAssembly().GetName().GetPublicKey();
            // The cast keeps only the low 8 bits of the sum.
            byte keyMask = (byte)(publicKey.Length + 19);
            // 31 leading and 51 trailing bytes of the reversed array are never read, which makes
            // 82 in total.
            byte[] result = new byte[data.Length - 82];
            for (int index = 0; index < result.Length; index++)
            {
                // This keeps the bits of index that are clear in keyMask, so the value is 0 to
                // 255. It must stay below publicKey.Length. Otherwise the indexing throws inside
                // the static initializer, and the type fails with TypeInitializationException.
                int keyIndex = (byte)(~keyMask & index);
                // index + 31 peaks at data.Length - 52, which leaves the last 51 bytes unused.
                result[index] = (byte)(data[index + 31] ^ publicKey[keyIndex]);
            }
            return result;
        }
    }
}
