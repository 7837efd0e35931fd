using System;
using System.IO;

using Vintasoft.Imaging.Codecs.ImageFiles.Tiff;

namespace RawInternal
{
    /// <summary>
    /// Second half of RawTiffReader: reads the IFD that the maker note holds at its start.
    /// </summary>
    internal partial class RawTiffReader
    {
        TiffTagCollection tags;

        /// <summary>
        /// Reads the entries of the IFD at the start of the buffer; values that do not fit
        /// in an entry are read when their offset lies inside the buffer.
        /// </summary>
        void Decompress()
        {
            tags = new TiffTagCollection();
            if (buffer == null || buffer.Length < 2)
                return;
            int count = ReadUInt16(0);
            for (int i = 0; i < count; i++)
            {
                int entry = 2 + i * 12;
                if (entry + 12 > buffer.Length)
                    break;
                ushort id = (ushort)ReadUInt16(entry);
                int type = ReadUInt16(entry + 2);
                int valueCount = (int)ReadUInt32(entry + 4);
                if (type == 3 && valueCount > 0)
                {
                    int position = valueCount * 2 <= 4 ? entry + 8 : (int)ReadUInt32(entry + 8);
                    if (position < 0 || position + valueCount * 2 > buffer.Length)
                        continue;
                    ushort[] values = new ushort[valueCount];
                    for (int j = 0; j < valueCount; j++)
                        values[j] = (ushort)ReadUInt16(position + j * 2);
                    tags.Add(id, values);
                }
            }
        }

        internal TiffTagCollection GetTags()
        {
            return tags;
        }

        int ReadUInt16(int position)
        {
            if (fileFormat == TiffFileFormat.LittleEndian)
                return buffer[position] | (buffer[position + 1] << 8);
            return (buffer[position] << 8) | buffer[position + 1];
        }

        uint ReadUInt32(int position)
        {
            if (fileFormat == TiffFileFormat.LittleEndian)
                return (uint)(ReadUInt16(position) | (ReadUInt16(position + 2) << 16));
            return (uint)((ReadUInt16(position) << 16) | ReadUInt16(position + 2));
        }
    }
}
