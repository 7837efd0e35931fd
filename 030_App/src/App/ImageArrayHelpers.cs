/*
 * Static helpers for image data: converting strings to and from bytes, integer rounding and
 * clamping, strided or row-wise copies between flat arrays and a 2D matrix, appending a byte range
 * from one image file source to another, and building a 256-entry palette. The float copy and
 * write helpers skip four elements at each end and the int ones skip two, so those ends of the
 * short buffers are left untouched. The other copy helpers cover the full count. The methods share
 * no state and can be called in any order.
 */
namespace App
{
    internal class ImageArrayHelpers
    {
        internal static string BytesToString(byte[] bytes)
        {
            // Each byte becomes the char with the same code, 0 to 255, so the string has exactly
            // one char per byte.
            int length = bytes.Length;
            char[] chars = new char[length];
            for (int i = 0; i < length; i++)
            {
                chars[i] = (char)bytes[i];
            }
            return new string(chars);
        }
        internal static byte[] StringToBytes(string text)
        {
            byte[] bytes = new byte[text.Length];
            char[] chars = text.ToCharArray();
            for (int length = chars.Length, i = 0; i < length; i++)
            {
                // The cast keeps only the low 8 bits, so chars above 255 lose their high bits. For
                // strings built by BytesToString the round trip returns the same bytes.
                bytes[i] = (byte)chars[i];
            }
            return bytes;
        }
        internal static int RoundDownToMultiple(int value, int divisor)
        {
            // Integer division truncates toward zero before multiplying back: (10, 4) gives 8 and
            // (-10, 4) gives -8. A zero divisor throws.
            return value / divisor * divisor;
        }
        internal static void CopyFloatStridedSubset(float[] source, float[] dest, int offset, int count, int stride)
        {
            // Only indices 4 through count - 5 are copied: with count 10 and stride 3, dest[4] and
            // dest[5] get source[12 + offset] and source[15 + offset].
            count -= 4;
            for (int i = 4; i < count; i++)
            {
                dest[i] = source[i * stride + offset];
            }
        }
        internal static void CopyIntStridedSubset(int[] source, int[] dest, int offset, int count, int stride)
        {
            // Same as the float version but with a margin of two: count 8 copies dest[2] through
            // dest[5].
            count -= 2;
            for (int i = 2; i < count; i++)
            {
                dest[i] = source[i * stride + offset];
            }
        }
        internal static void CopyIntMatrixColumn(int[,] source, int[] dest, int column, int count, int destOffset)
        {
            for (int i = 0; i < count; i++)
            {
                dest[i + destOffset] = source[i, column];
            }
        }
        internal static void CopyIntStridedWithOffset(int[] source, int[] dest, int offset, int count, int stride, int destOffset)
        {
            for (int i = 0; i < count; i++)
            {
                // Unlike the subset helpers, every index from 0 to count - 1 is copied, and it
                // lands shifted by destOffset.
                dest[i + destOffset] = source[i * stride + offset];
            }
        }
        internal static void CopyFloatRow(float[] source, float[] dest, int row, int width)
        {
            for (int i = 4; i < width - 4; i++)
            {
                // Row-major indexing, where row r starts at r * width: with width 10 and row 2,
                // dest[4] and dest[5] get source[24] and source[25].
                dest[i] = source[row * width + i];
            }
        }
        internal static void CopyIntRow(int[] source, int[] dest, int row, int width)
        {
            for (int i = 2; i < width - 2; i++)
            {
                dest[i] = source[row * width + i];
            }
        }
        internal static void WriteFloatStridedSubset(float[] dest, int offset, float[] source, int count, int stride)
        {
            count -= 4;
            for (int i = 4; i < count; i++)
            {
                // Same index range as CopyFloatStridedSubset, but it writes into the strided array
                // instead of reading from it.
                dest[i * stride + offset] = source[i];
            }
        }
        internal static void WriteIntStridedSubset(int[] dest, int offset, int[] source, int count, int stride)
        {
            count -= 2;
            for (int i = 2; i < count; i++)
            {
                dest[i * stride + offset] = source[i];
            }
        }
        internal static void WriteIntStridedWithOffset(int[] dest, int offset, int[] source, int count, int stride, int sourceOffset)
        {
            for (int i = 0; i < count; i++)
            {
                dest[i * stride + offset] = source[i + sourceOffset];
            }
        }
        internal static void SwapIntMatrixColumns(int[,] matrix, int column, int[] buffer, int count)
        {
            for (int i = 0; i < count; i++)
            {
                // The buffered values, kept from index 2, are written into column - 1, and then
                // the buffer is refilled from column, so afterwards it holds that column's values.
                // column must be at least 1.
                matrix[i, column - 1] = buffer[i + 2];
                buffer[i + 2] = matrix[i, column];
            }
        }
        internal static void WriteFloatRow(float[] dest, int row, float[] source, int width)
        {
            for (int i = 4; i < width - 4; i++)
            {
                dest[row * width + i] = source[i];
            }
        }
        internal static void WriteIntRow(int[] dest, int row, int[] source, int width)
        {
            for (int i = 2; i < width - 2; i++)
            {
                dest[row * width + i] = source[i];
            }
        }
        internal static int MinInt(int[] values)
        {
            // values must have at least one element, since an empty array throws here.
            int min = values[0];
            for (int length = values.Length, i = 1; i < length; i++)
            {
                if (values[i] < min)
                {
                    min = values[i];
                }
            }
            return min;
        }
        internal static byte ClampToByte(int value)
        {
            // 300 gives 255 and -5 gives 0.
            if (value < 0)
            {
                return 0;
            }
            if (value > 255)
            {
                return 255;
            }
            return (byte)value;
        }
        internal static byte RoundToByte(double value)
        {
            // Out-of-range values are clamped before Math.Round, whose default rounds midpoints to
            // even: 2.5 gives 2, 3.5 gives 4 and 254.5 gives 254.
            if (value < 0.5)
            {
                return 0;
            }
            if (value > 254.5)
            {
                return 255;
            }
            return (byte)System.Math.Round(value);
        }
        internal static int CountDigits(int value)
        {
            int count = 0;
            // Counts how many times power can be multiplied by 10 without passing value: 9 gives
            // 0, 10 gives 1, 999 gives 2 and 1000 gives 3. Zero and negative values give 0.
            for (int power = 1; power * 10 <= value; power *= 10)
            {
                count++;
            }
            return count;
        }
        internal static void CopyImageFileData(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long sourcePosition, Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource dest, int length)
        {
            // The source position is saved and restored around the copy. dest is not restored.
            long savedPosition = source.Position;
            source.Position = sourcePosition;
            // Moving dest to its length appends the copied bytes after its existing content.
            dest.Position = dest.Length;
            byte[] buffer;
            // Copies larger than 4 MiB reuse one 4 MiB buffer: a length of 10,000,000 takes two
            // full chunks and then a remainder of 1,611,392 bytes. Smaller copies use a buffer of
            // exactly length.
            int chunkSize = 4194304;
            if (length > chunkSize)
            {
                buffer = new byte[chunkSize];
                int chunkCount, chunk;
                for (chunkCount = length / chunkSize, chunk = 0; chunk < chunkCount; chunk++)
                {
                    source.ReadBytes(buffer);
                    dest.WriteBytes(buffer);
                }
                int remainder = length % chunkSize;
                if (remainder > 0)
                {
                    source.ReadBytes(buffer, 0, remainder);
                    dest.WriteBytes(buffer, 0, remainder);
                }
            }
            else
            {
                buffer = new byte[length];
                source.ReadBytes(buffer);
                dest.WriteBytes(buffer);
            }
            source.Position = savedPosition;
        }
        internal static int[] GetGrayscalePalette()
        {
            // Only the first 16 entries receive the 16 grayscale colors, and entries 16 to 255
            // stay 0.
            int[] grayscale = Vintasoft.Imaging.Palette.CreateGrayscalePalette(16).GetAsArray();
            int[] palette = new int[256];
            for (int i = 0; i < 16; i++)
            {
                palette[i] = grayscale[i];
            }
            return palette;
        }

        /// <summary>
        /// Returns the ceiling of value / divisor for a non-negative value and positive divisor;
        /// (10, 4) gives 3.
        /// </summary>
        internal static int DivideRoundUp(int value, int divisor)
        {
            // Widening to long keeps value + divisor - 1 from overflowing when value is near
            // int.MaxValue.
            return (int)(((long)value + divisor - 1) / divisor);
        }

        public ImageArrayHelpers()
        {
        }
    }
}
