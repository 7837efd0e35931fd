using System.Text;

namespace ColorConversion
{
    /// <summary>
    /// Byte and bit helpers of the GIF blocks: ASCII texts, byte array comparison and bit lengths.
    /// </summary>
    internal static class BitUtil
    {
        /// <summary>
        /// Returns the number of bits needed to hold the value (0 for 0, 8 for 255).
        /// </summary>
        internal static int GetBitCount(uint value)
        {
            int count = 0;
            while (value != 0)
            {
                count++;
                value >>= 1;
            }
            return count;
        }

        /// <summary>
        /// Returns the number of bits needed to hold the value.
        /// </summary>
        internal static int GetBitLength(uint value)
        {
            return GetBitCount(value);
        }

        /// <summary>
        /// Returns the ASCII bytes of the text.
        /// </summary>
        internal static byte[] GetAsciiBytes(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }

        /// <summary>
        /// Returns the ASCII text of the bytes.
        /// </summary>
        internal static string GetAsciiString(byte[] data)
        {
            return Encoding.ASCII.GetString(data);
        }

        /// <summary>
        /// Returns the ASCII text of a range of the bytes.
        /// </summary>
        internal static string GetAsciiString(byte[] data, int offset, int count)
        {
            return Encoding.ASCII.GetString(data, offset, count);
        }

        /// <summary>
        /// Compares two byte arrays: 0 if they are equal, otherwise the sign of the first difference
        /// (or of the length difference).
        /// </summary>
        internal static int Compare(byte[] a, byte[] b)
        {
            int count = System.Math.Min(a.Length, b.Length);
            for (int i = 0; i < count; i++)
            {
                if (a[i] != b[i])
                    return a[i] < b[i] ? -1 : 1;
            }
            return a.Length.CompareTo(b.Length);
        }

        /// <summary>
        /// Returns the ASCII text of the bytes.
        /// </summary>
        internal static string BytesToString(byte[] data)
        {
            return Encoding.ASCII.GetString(data);
        }
    }
}
