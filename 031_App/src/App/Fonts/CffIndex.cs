using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace App.Fonts
{
    /// <summary>
    /// Represents a node which consists of child nodes.
    /// </summary>
    class CompositeTable : Node
    {
        /// <summary>
        /// Child nodes.
        /// </summary>
        private List<Node> nodes;

        /// <summary>
        /// The list is stored, not copied, so later changes to it change the layout and the output.
        /// </summary>
        internal CompositeTable(List<Node> nodes)
        {
            this.nodes = nodes;
        }

        /// <summary>
        /// Lays out the child nodes until their size is stable and returns the serialized data.
        /// </summary>
        internal byte[] ToBytes()
        {
            uint previousSize;
            uint size = GetSize();
            // Setting offsets may change a node's size, and any size change moves every later
            // offset. Layout is therefore repeated until the total size is the same on two passes
            // in a row.
            do
            {
                previousSize = size;
                SetOffset(0);
                size = GetSize();
            }
            while (size != previousSize);

            // Writing must come after the final SetOffset so the written data matches the layout.
            using (MemoryStream memoryStream = new MemoryStream())
            {
                FontWriter writer = new FontWriter(memoryStream);
                Write(writer);
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// Returns the summary size of child nodes.
        /// </summary>
        internal override uint GetSize()
        {
            uint size = 0;
            for (int i = 0; i < nodes.Count; i++)
                size += nodes[i].GetSize();
            return size;
        }

        /// <summary>
        /// Sets offsets of child nodes one after another.
        /// </summary>
        internal override void SetOffset(uint offset)
        {
            uint currentOffset = offset;
            for (int i = 0; i < nodes.Count; i++)
            {
                Node node = nodes[i];
                // The size is taken before the offset is set. If setting the offset changes it,
                // the next pass in ToBytes picks that up.
                uint size = node.GetSize();
                node.SetOffset(currentOffset);
                currentOffset += size;
            }
        }

        /// <summary>
        /// Writes child nodes to stream.
        /// </summary>
        internal override void Write(FontWriter writer)
        {
            for (int i = 0; i < nodes.Count; i++)
                nodes[i].Write(writer);
        }
    }

    /// <summary>
    /// Represents the encoded table.
    /// Encoded table is an offset array which stores positions and sizes of objects.
    /// </summary>
    class CffIndex : TableBase
    {
        /// <summary>
        /// Amount of elements in table.
        /// </summary>
        internal ushort Count;
        /// <summary>
        /// Offset size. 1, 2, 3, or 4 bytes.
        /// </summary>
        internal byte OffSize;
        /// <summary>
        /// Array of offsets.
        /// </summary>
        /// <remarks>
        /// The offsets are byte offsets relative to the byte preceding the object data.
        /// </remarks>
        internal uint[] Offsets;
        private uint startPos;
        private uint endPos;

        internal CffIndex(FontReader stream) : base(stream)
        {

        }

        /// <summary>
        /// Returns start position of encoded table in CFF stream.
        /// </summary>
        internal uint DataStart()
        {
            return startPos;
        }

        /// <summary>
        /// Returns end position of encoded table in CFF stream.
        /// </summary>
        internal uint DataEnd()
        {
            return endPos;
        }

        internal override void InitFromStream()
        {
            // startPos points at the count field, and endPos at the first byte of object data.
            startPos = stream.GetPosition();
            Count = stream.FxReadUint16();
            // An empty index is only the 2-byte count, so OffSize, Offsets and endPos keep their
            // defaults.
            if (Count == 0)
                return;
            OffSize = stream.FxReadUint8();
            // There are Count + 1 entries, and the last one marks the end of the final object.
            // Count + 1 is an int, so 65535 objects do not wrap.
            Offsets = new uint[Count + 1];
            for (int i = 0; i <= Count; i++)
            {
                uint offset;
                switch (OffSize)
                {
                    case 1:
                        offset = stream.FxReadUint8();
                        break;
                    case 2:
                        offset = stream.FxReadUint16();
                        break;
                    case 3:
                        offset = stream.FxReadUint24();
                        break;
                    case 4:
                        offset = stream.FxReadUint32();
                        break;
                    default:
                        throw new FontFormatException(Resources.EncodedIndexsHaveInvalidOffsetSize);
                }
                Offsets[i] = offset;
            }
            endPos = stream.GetPosition();
        }

        /// <summary>
        /// Returns the size of encoded table.
        /// </summary>
        internal uint ComputeSize()
        {
            if (Count==0)
                return 2;

            // The layout is a 2-byte count, a 1-byte OffSize, the offset array, then the data. The
            // data length is Offsets[Count] - 1 because offsets start at 1. Objects of 3 and 5
            // bytes with OffSize 1 give offsets 1, 4, 9 and size 3 + 3 + 8 = 14.
            return (uint)(3 + (Count + 1) * OffSize + Offsets[Count] - 1);
        }

        /// <summary>
        /// Returns table buffers in serialized "CFF table" from stream.
        /// </summary>
        /// <param name="stream">Input stream.</param>
        internal static byte[][] ReadItems(FontReader stream)
        {
            CffIndex table = new CffIndex(stream);
            table.InitFromStream();

            // An empty index gives an empty array and reads nothing more.
            byte[][] buffers = new byte[table.Count][];

            // start position of table data
            uint start = table.DataEnd() - 1;
            // Offsets count from the byte before the data, so start is DataEnd() - 1 and offset 1
            // is the first data byte.
            for (int i = 0; i < table.Count; i++)
            {
                // set position
                stream.SetPosition(start + table.Offsets[i]);
                // calculate size
                int size = (int)(table.Offsets[i + 1] - table.Offsets[i]);
                // get buffer from current position
                byte[] buffer = stream.ReadData(size);
                // save buffer
                buffers[i] = buffer;
            }

            return buffers;
        }

        /// <summary>
        /// Returns size of encoded table for array of encoded buffers.
        /// </summary>
        /// <param name="buffers">Encoded buffers.</param>
        /// <returns>Size of encoded table.</returns>
        internal static uint MeasureSize(byte[][] buffers)
        {
            uint[] lengths = new uint[buffers.Length];
            for (int i = 0; i < buffers.Length; i++)
                lengths[i] = (uint)buffers[i].Length;
            return MeasureSize(lengths);
        }

        /// <summary>
        /// Returns size of table for array of table elements lengths.
        /// </summary>
        /// <param name="lengths">Table elements lengths.</param>
        /// <returns>Size of encoded table.</returns>
        internal static uint MeasureSize(uint[] lengths)
        {
            uint tableSize;
            uint[] offsets;
            CalculateTableSizeAndOffsets(lengths, out tableSize, out offsets);
            return tableSize;
        }

        /// <summary>
        /// Unlike the written form, these offsets have one entry per object and no end entry. They
        /// are measured from the start of the index and are not 1-based.
        /// </summary>
        internal static uint[] ComputeOffsetArray(uint[] lengths)
        {
            uint tableSize;
            uint[] offsets;
            CalculateTableSizeAndOffsets(lengths, out tableSize, out offsets);
            return offsets;
        }

        /// <summary>
        /// Writes table to stream.
        /// </summary>
        internal static void WriteItems(FontWriter stream, byte[][] buffers)
        {
            uint[] lengths = new uint[buffers.Length];
            for (int i = 0; i < buffers.Length; i++)
                lengths[i] = (uint)buffers[i].Length;

            // Objects follow the offset array back to back, in the same order the offsets were
            // computed.
            WriteOffsets(stream, lengths);
            for (int i = 0; i < buffers.Length; i++)
                stream.WriteData(buffers[i]);
        }

        /// <summary>
        /// Writes table to stream.
        /// </summary>
        internal static void WriteOffsets(FontWriter stream, uint[] lengths)
        {
            // if a table is empty
            if (lengths.Length == 0)
            {
                stream.WriteUInt16(0);
                return;
            }

            // write count of items
            WriteTableCore(stream, lengths);
        }

        private static void CalculateTableSizeAndOffsets(uint[] lengths, out uint tableSize, out uint[] offsets)
        {
            int count = lengths.Length;

            // if encoded table is empty
            if (count == 0)
            {
                // return default size of table
                tableSize = 2;
                // An empty index is just the 2-byte zero count that WriteOffsets writes.
                offsets = new uint[0];
                return;
            }

            offsets = new uint[count];
            uint offset = 0;
            for (int i = 0; i < count; i++)
            {
                offsets[i] = offset;
                offset += lengths[i];
            }
            
            // The last written offset is the data length plus 1, so the offset size is chosen for
            // that value, as WriteTableCore does. For lengths 3 and 5: data is 8, offset size is
            // 1, the header is 3 + 3 = 6, offsets are 6 and 9, and the table size is 14.
            byte offsetSize = GetOffsetSize(offset + 1);
            uint tableOffset = (uint)(3 + (count + 1) * offsetSize);
            tableSize = tableOffset + offset;
            for (int i = 0; i < count; i++)
                offsets[i] += tableOffset;
        }

        private static void WriteTableCore(FontWriter stream, uint[] lengths)
        {
            ushort count = (ushort)lengths.Length;

            // calculate offsets
            uint[] offsets = new uint[count + 1];
            // Offsets are 1-based, so the first object starts at offset 1.
            uint offset = 1;
            int i;
            for (i = 0; i < count; i++)
            {
                offsets[i] = offset;
                offset += lengths[i];
            }
            offsets[count] = offset;
            // The end offset is the largest, so a size chosen for it fits every entry.
            byte offsetSize = GetOffsetSize(offset);

            // write count
            stream.WriteUInt16(count);
            // write offsetSize
            stream.WriteUInt8(offsetSize);
            
            // write offsets
            for (i = 0; i < offsets.Length; i++)
            {
                switch (offsetSize)
                {
                    case 1:
                        // The casts keep only the low bytes; the size from GetOffsetSize ensures
                        // no entry loses bits.
                        stream.WriteUInt8((byte)offsets[i]);
                        break;
                    case 2:
                        stream.WriteUInt16((ushort)offsets[i]);
                        break;
                    case 3:
                        stream.WriteUInt24(offsets[i]);
                        break;
                    case 4:
                        stream.WriteUInt32(offsets[i]);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns minimal size of indexes.
        /// </summary>
        private static byte GetOffsetSize(uint lastOffset)
        {
            // This is the smallest byte count that holds the value: 255 fits in 1 byte, 256 needs
            // 2, 65536 needs 3 and 16777216 needs 4.
            if (lastOffset < 256)
                return 1;
            if (lastOffset < 65536)
                return 2;
            if (lastOffset < 16777216)
                return 3;
            return 4;
        }
    }
}
