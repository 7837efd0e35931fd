/*
 * BitMask stores a bit set in a byte array, most significant bit first: bit n lives in byte n / 8
 * under mask 1 << (7 - n % 8). It can wrap existing bytes, set an inclusive bit range, or set one
 * bit per ID. CreateBuffer sizes the array so the highest index fits.
 */
namespace App.Text
{
    internal class BitMask
    {
        byte[] data;

        #region Constructors
        /// <summary>
        /// The given array is stored as is, with no copy made here.
        /// </summary>
        internal BitMask(byte[] data)
        {
            this.data = data;
        }

        /// <summary>
        /// Sets every bit from start to end, both included; for example start 6, end 17 gives bytes
        /// 0x03, 0xFF, 0xC0.
        /// </summary>
        internal BitMask(int start, int end)
        {
            byte[] buff = CreateBuffer(end);
            int byteStart = start / 8;
            int byteEnd = end / 8;
            if (byteStart == byteEnd)
            {
                int byteIndex = byteStart;
                // With start 3 and end 5, offset1 is 2 and offset2 is 5, so (0xFF >> 5) << 2 is
                // 0x1C, which sets bits 3 to 5.
                int offset1 = byteIndex * 8 + 7 - end;
                int offset2 = start + 7 - end;
                byte data = (byte)((0xff >> offset2) << offset1);
                buff[byteIndex] = data;
            }
            else
            {
                //write start part
                {
                    int offset = start - byteStart * 8;
                    byte data = (byte)(0xff >> offset);
                    buff[byteStart] = data;
                }

                //write middle part
                {
                    for (int i = byteStart + 1; i < byteEnd; i++)
                        buff[i] = 0xff;
                }

                //write end part
                {
                    // The shifts clear the low bits past end; with end 17, offset1 is 6 and the
                    // byte becomes 0xC0.
                    int offset1 = byteEnd * 8 + 7 - end;
                    byte data = (byte)(0xff >> offset1 << offset1);
                    buff[byteEnd] = data;
                }
            }
            this.data = buff;
        }

        internal BitMask(int[] glyphIDs)
        {
            // An empty array leaves the maximum at 0, which gives a one-byte buffer with no bits
            // set.
            int maxGlyphID = 0;
            for (int i = 0; i < glyphIDs.Length; i++)
                if (maxGlyphID < glyphIDs[i])
                    maxGlyphID = glyphIDs[i];

            data = CreateBuffer(maxGlyphID);

            // OR-ing the bits makes duplicate IDs harmless; IDs 3 and 10 give bytes 0x10 and 0x20.
            for (int i = 0; i < glyphIDs.Length; i++)
            {
                int glyphID = glyphIDs[i];
                data[glyphID / 8] |= (byte)(1 << (7 - glyphID % 8));
            }
        }

        #endregion Constructors

        /// <summary>
        /// Rounds end + 1 bits up to whole bytes: end 7 needs 1 byte, end 8 needs 2.
        /// </summary>
        byte[] CreateBuffer(int end)
        {
            int len = end + 1;
            int lenInBytes = len / 8;
            if (len % 8 != 0)
                lenInBytes++;
            byte[] buff = new byte[lenInBytes];
            return buff;
        }
    }
}
