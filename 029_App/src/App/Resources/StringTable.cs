/*
 * Holds one byte buffer, decoded once when the class is first used, and serves fixed slices of it
 * as UTF-16 strings. The static constructor passes an embedded array through Decrypt. Decrypt
 * reverses that array, drops a fixed head and tail, and XORs each remaining byte with a byte of
 * the executing assembly's reversed public key. Each DecodeString method then reads its own offset
 * and byte count from the shared buffer, so callers need no setup and no call order. The decoded
 * text depends on that public key, so a different key gives different strings.
 */
using System;

namespace App.Resources
{
    sealed partial class StringTable
    {
        /// <summary>
        /// Decoded bytes shared by every accessor and written only by the static constructor. The
        /// accessor slices together span bytes 0 through 1201, so the buffer must be at least 1202
        /// bytes long or some accessors throw.
        /// </summary>
        static byte[] data;
        /// <summary>
        /// UTF-16 little-endian uses two bytes per character, so every slice length below is even.
        /// This initializer runs before the static constructor body.
        /// </summary>
        static System.Text.Encoding encoding = System.Text.Encoding.Unicode;

        /// <summary>
        /// Runs once, before the first accessor call. If Decrypt throws, the type fails to
        /// initialize and each later use of the class throws a TypeInitializationException.
        /// </summary>
        static StringTable()
        {
            // The literal is a fresh array, so the in-place reversal in Decrypt touches no other
            // data.
            data = Decrypt(new byte[]
            {
                55, 235, 214, 221, 153, 147, 32, 37, 75, 82, 233, 60, 56, 26, 76, 33, 168, 200, 162, 117, 251, 160, 224, 112, 79, 97, 224, 208, 224, 192, 189,
                216, 189, 223, 144, 176, 144, 228, 79, 32, 79, 33, 35, 77, 35, 66, 13, 110, 13, 45, 9, 97, 9, 125, 198, 162, 198, 175, 35, 84, 35, 3, 13, 104,
                13, 106, 9, 104, 9, 100, 198, 143, 198, 204, 224, 250, 224, 234, 189, 176, 189, 143, 144, 210, 144, 218, 79, 216, 79, 34, 224, 143, 224, 146,
                189, 251, 189, 216, 144, 247, 144, 241, 79, 63, 79, 97, 35, 70, 35, 64, 13, 99, 13, 98, 9, 41, 9, 109, 198, 163, 198, 170, 35, 79, 35, 66, 13,
                110, 13, 45, 9, 108, 9, 107, 198, 230, 198, 169, 224, 148, 224, 192, 189, 217, 189, 216, 144, 227, 144, 255, 79, 63, 79, 63, 224, 149, 224,
                147, 189, 157, 189, 206, 144, 249, 144, 176, 79, 43, 79, 32, 35, 75, 35, 87, 13, 104, 13, 96, 9, 41, 9, 97, 198, 181, 198, 179, 35, 79, 35,
                101, 13, 105, 13, 104, 9, 125, 9, 121, 198, 179, 198, 180, 224, 146, 224, 143, 189, 222, 189, 157, 144, 227, 144, 249, 79, 111, 79, 42, 224,
                140, 224, 137, 189, 219, 189, 157, 144, 226, 144, 255, 79, 111, 79, 99, 35, 70, 35, 79, 13, 100, 13, 107, 9, 41, 9, 59, 198, 129, 198, 143,
                35, 97, 35, 105, 13, 45, 13, 108, 9, 41, 9, 125, 198, 169, 198, 168, 224, 192, 224, 147, 189, 212, 189, 157, 144, 227, 144, 249, 79, 39, 79,
                27, 224, 147, 224, 133, 189, 218, 189, 220, 144, 253, 144, 249, 79, 97, 79, 32, 35, 81, 35, 70, 13, 119, 13, 45, 9, 102, 9, 125, 198, 230,
                198, 170, 35, 66, 35, 86, 13, 124, 13, 104, 9, 41, 9, 123, 198, 169, 198, 230, 224, 146, 224, 133, 189, 201, 189, 220, 144, 245, 144, 226,
                79, 40, 79, 111, 224, 133, 224, 130, 189, 157, 189, 201, 144, 227, 144, 229, 79, 34, 79, 111, 35, 75, 35, 87, 13, 106, 13, 99, 9, 108, 9,
                69, 198, 163, 198, 170, 35, 74, 35, 101, 13, 63, 13, 106, 9, 96, 9, 107, 198, 172, 198, 162, 224, 133, 224, 148, 189, 205, 189, 200, 144, 226,
                144, 226, 79, 32, 79, 44, 224, 192, 224, 147, 189, 212, 189, 157, 144, 245, 144, 252, 79, 38, 79, 9, 35, 3, 35, 25, 13, 105, 13, 99, 9, 104,
                9, 100, 198, 171, 198, 169, 35, 96, 35, 81, 13, 104, 13, 105, 9, 102, 9, 106, 198, 168, 198, 131, 224, 192, 224, 132, 189, 216, 189, 201,
                144, 226, 144, 255, 79, 63, 79, 63, 224, 149, 224, 147, 189, 157, 189, 201, 144, 255, 144, 222, 79, 55, 79, 42, 35, 71, 35, 77, 13, 100, 13,
                35, 9, 109, 9, 108, 198, 161, 198, 168, 35, 66, 35, 75, 13, 110, 13, 45, 9, 108, 9, 107, 198, 230, 198, 178, 224, 143, 224, 142, 189, 211,
                189, 220, 144, 243, 144, 176, 79, 43, 79, 33, 224, 129, 224, 192, 189, 216, 189, 217, 144, 255, 144, 253, 79, 111, 79, 54, 35, 79, 35, 77,
                13, 98, 13, 32, 9, 109, 9, 104, 198, 163, 198, 180, 35, 3, 35, 77, 13, 100, 13, 45, 9, 103, 9, 108, 198, 182, 198, 169, 224, 192, 224, 147,
                189, 212, 189, 157, 144, 245, 144, 252, 79, 38, 79, 9, 224, 153, 224, 148, 189, 205, 189, 208, 144, 245, 144, 176, 79, 60, 79, 38, 35, 3,
                35, 70, 13, 97, 13, 100, 9, 111, 9, 41, 198, 244, 198, 129, 35, 106, 35, 97, 13, 71, 13, 126, 9, 125, 9, 103, 198, 163, 198, 171, 224, 135,
                224, 133, 189, 206, 189, 147, 144, 160, 144, 176, 79, 42, 79, 45, 224, 192, 224, 148, 189, 210, 189, 211, 144, 254, 144, 241, 79, 44, 79, 111,
                35, 87, 35, 75, 13, 106, 13, 100, 9, 108, 9, 97, 198, 230, 198, 163, 35, 68, 35, 66, 13, 96, 13, 68, 9, 39, 9, 112, 198, 170, 198, 168, 224,
                143, 224, 192, 189, 217, 189, 216, 144, 228, 144, 226, 79, 32, 79, 63, 224, 144, 224, 149, 189, 206, 189, 157, 144, 245, 144, 226, 79, 46, 79,
                111, 35, 80, 35, 87, 13, 108, 13, 96, 9, 123, 9, 102, 198, 160, 198, 230, 35, 79, 35, 70, 13, 117, 13, 100, 9, 121, 9, 41, 198, 247, 198, 162,
                224, 133, 224, 152, 189, 216, 189, 217, 144, 254, 144, 217, 79, 111, 79, 61, 224, 143, 224, 192, 189, 216, 189, 201, 144, 249, 144, 248, 79,
                24, 79, 36, 35, 64, 35, 66, 13, 97, 13, 79, 9, 104, 9, 125, 198, 167, 198, 130, 35, 70, 35, 68, 13, 108, 13, 96, 9, 96, 9, 59, 198, 161, 198,
                175, 224, 130, 224, 170, 189, 216, 189, 222, 144, 254, 144, 241, 79, 59, 79, 60, 224, 142, 224, 169, 189, 209, 189, 210, 144, 242, 144, 253,
                79, 54, 79, 28, 35, 3, 35, 66, 13, 45, 13, 121, 9, 102, 9, 103, 198, 230, 198, 181, 35, 74, 35, 3, 13, 121, 13, 110, 9, 108, 9, 99, 198, 164,
                198, 137, 224, 132, 224, 133, 189, 201, 189, 205, 144, 229, 144, 226, 79, 61, 79, 32, 224, 131, 224, 192, 189, 206, 189, 212, 144, 176, 144,
                245, 79, 40, 79, 46, 35, 115, 35, 78, 13, 108, 13, 104, 9, 123, 9, 125, 198, 181, 198, 171, 35, 66, 35, 70, 13, 127, 13, 121, 9, 90, 9, 125,
                198, 179, 198, 182, 224, 148, 224, 149, 189, 210, 189, 216, 144, 247, 144, 241, 79, 34, 79, 38, 224, 133, 224, 135, 189, 220, 189, 205, 144,
                245, 144, 229, 79, 35, 79, 46, 35, 85, 35, 87, 13, 99, 13, 120, 9, 102, 9, 106, 198, 232, 198, 167, 35, 87, 35, 66, 13, 105, 13, 45, 9, 125,
                9, 103, 198, 163, 198, 175, 224, 131, 224, 137, 189, 219, 189, 219, 144, 229, 144, 227, 79, 33, 79, 6, 224, 148, 224, 142, 189, 216, 189, 208,
                144, 229, 144, 247, 79, 61, 79, 46, 35, 3, 35, 71, 13, 108, 13, 79, 9, 122, 9, 122, 198, 167, 198, 170, 35, 96, 35, 87, 13, 101, 13, 106, 9,
                96, 9, 108, 198, 142, 198, 230, 224, 129, 224, 192, 189, 201, 189, 210, 144, 254, 144, 176, 79, 60, 79, 38, 224, 192, 224, 148, 189, 222,
                189, 216, 144, 250, 144, 242, 79, 0, 79, 97, 35, 80, 35, 77, 13, 98, 13, 100, 9, 125, 9, 104, 198, 178, 198, 169, 35, 77, 35, 77, 13, 108, 13,
                45, 9, 111, 9, 102, 198, 230, 198, 161, 224, 142, 224, 137, 189, 217, 189, 210, 144, 243, 144, 254, 79, 42, 79, 111, 224, 148, 224, 146, 189,
                210, 189, 205, 144, 224, 144, 229, 79, 60, 79, 111, 35, 87, 35, 76, 13, 99, 13, 45, 9, 122, 9, 108, 198, 169, 198, 162, 35, 3, 35, 81, 13, 104,
                13, 105, 9, 102, 9, 106, 198, 168, 198, 131, 70, 35, 148, 102, 4, 203, 105, 85, 144, 109, 166, 151, 38, 150, 76, 117, 168, 204, 189, 76,
                172, 31, 194, 95, 235, 141, 225, 242, 63, 184, 245, 221, 130, 253, 115, 229, 8, 201, 241, 9, 159, 150, 92, 251, 121, 55, 174, 137, 187, 226,
                46, 241, 126, 98, 110, 185, 9, 157, 47, 246, 212
            });
        }

        internal static string DecodeString01()
        {
            // Bytes 320 to 379 become a 30-character string. Every accessor follows this pattern:
            // a byte offset and an even byte count, yielding count / 2 characters.
            return encoding.GetString(data, 320, 60);
        }

        internal static string DecodeString02()
        {
            // Bytes 98 to 151 give 27 characters, starting right where the slice of DecodeString08
            // ends.
            return encoding.GetString(data, 98, 54);
        }

        internal static string DecodeString03()
        {
            return encoding.GetString(data, 740, 60);
        }

        internal static string DecodeString04()
        {
            return encoding.GetString(data, 932, 12);
        }

        internal static string DecodeString05()
        {
            return encoding.GetString(data, 274, 12);
        }

        internal static string DecodeString06()
        {
            return encoding.GetString(data, 380, 10);
        }

        internal static string DecodeString07()
        {
            return encoding.GetString(data, 240, 10);
        }

        internal static string DecodeString08()
        {
            // The only slice that starts at offset 0. Its 98 bytes give 49 characters.
            return encoding.GetString(data, 0, 98);
        }

        internal static string DecodeString28()
        {
            return encoding.GetString(data, 222, 10);
        }

        internal static string DecodeString09()
        {
            // Shares offset 586 with DecodeString23 and reads only its first 10 bytes, so this
            // string equals the first five characters of that one.
            return encoding.GetString(data, 586, 10);
        }

        internal static string DecodeString10()
        {
            // Bytes 1138 to 1153. This slice sits directly after the one DecodeString11 reads, so
            // the two are adjacent in the buffer.
            return encoding.GetString(data, 1138, 16);
        }

        internal static string DecodeString11()
        {
            return encoding.GetString(data, 1122, 16);
        }

        internal static string DecodeString12()
        {
            return encoding.GetString(data, 212, 10);
        }

        internal static string DecodeString13()
        {
            return encoding.GetString(data, 730, 10);
        }

        internal static string DecodeString14()
        {
            return encoding.GetString(data, 232, 8);
        }

        internal static string DecodeString15()
        {
            return encoding.GetString(data, 834, 18);
        }

        internal static string DecodeString16()
        {
            return encoding.GetString(data, 570, 16);
        }

        internal static string DecodeString17()
        {
            return encoding.GetString(data, 250, 24);
        }

        internal static string DecodeString18()
        {
            return encoding.GetString(data, 390, 18);
        }

        internal static string DecodeString19()
        {
            return encoding.GetString(data, 624, 106);
        }

        internal static string DecodeString20()
        {
            return encoding.GetString(data, 800, 34);
        }

        internal static string DecodeString21()
        {
            return encoding.GetString(data, 286, 34);
        }

        internal static string DecodeString22()
        {
            return encoding.GetString(data, 944, 92);
        }

        internal static string DecodeString23()
        {
            // Bytes 586 to 623 give 19 characters. The slice overlaps DecodeString09 and ends
            // where DecodeString19 begins at 624.
            return encoding.GetString(data, 586, 38);
        }

        internal static string DecodeString24()
        {
            return encoding.GetString(data, 1036, 86);
        }

        internal static string DecodeString25()
        {
            return encoding.GetString(data, 408, 112);
        }

        internal static string DecodeString26()
        {
            // Ends at byte 1201, the highest offset any accessor reads, which sets the minimum
            // length of data.
            return encoding.GetString(data, 1154, 48);
        }

        internal static string DecodeString27()
        {
            return encoding.GetString(data, 520, 50);
        }

        internal static string DecodeString29()
        {
            return encoding.GetString(data, 176, 36);
        }

        internal static string DecodeString30()
        {
            return encoding.GetString(data, 152, 24);
        }

        internal static string DecodeString31()
        {
            // Bytes 852 to 931 give 40 characters, ending where the 12-byte slice of
            // DecodeString04 starts at 932.
            return encoding.GetString(data, 852, 80);
        }

        /// <summary>
        /// Produces the shared buffer. The result has source.Length - 85 bytes, read from the
        /// reversed source starting at index 61, so 61 leading and 24 trailing bytes of the
        /// reversed array are dropped.
        /// </summary>
        static byte[] Decrypt(byte[] source)
        {
            // Reverses in place, so the indexes used below count from the literal's original end.
            Array.Reverse(source);
            // The key bytes come from the running assembly's identity, which ties the output to
            // how that assembly is signed.
            byte[] keyToken = System.Reflection.Assembly.GetExecutingAssembly().GetName().GetPublicKey();
            // Truncated to a byte. For example, a 160-byte key gives 160 + 51 = 211, which is
            // 0xD3.
            byte hash = (byte)(keyToken.Length + 51);
            // Reversed as well, so key index 0 is the key's last byte.
            Array.Reverse(keyToken);
            byte[] encoded = new byte[source.Length - 85];
            // The key index is ~hash & i, cast to a byte. With hash 0xD3, ~hash keeps only the
            // bits 0x2C, so i = 5 maps to 5 & 44 = 4, and no index exceeds 44. A key shorter than
            // the largest index reached throws an IndexOutOfRangeException.
            for (int i = 0; i < encoded.Length; i++)
                encoded[i] = (byte)(source[i + 61] ^ keyToken[(byte)(~hash & i)]);

            // The caller stores this array in data, which every accessor then reads.
            return encoded;
        }
    }
}
