using System;

namespace App.Fonts
{
    /// <summary>
    /// Represents an entry of the font table directory.
    /// </summary>
    partial class TableEntry : TableBase
    {
        private TableDirectory directory;
        private TableHeader header;
        private string tag;
        private bool loaded;
        private bool deferred;

        internal TableEntry(FontReader stream, string tag, TableDirectory directory)
            : base(stream)
        {
            // The tag must be exactly four characters, matching the 4-byte tag in a directory
            // record.
            if (tag.Length != 4)
                throw new Exception();
            this.tag = tag;
            this.directory = directory;
            // Without a stream, no header is looked up and it stays null.
            if (stream != null)
                header = directory.Headers()[tag];
        }

        /// <summary>
        /// Returns the table offset.
        /// </summary>
        internal int Offset()
        {
            return (int)header.offset;
        }

        /// <summary>
        /// Returns the table length.
        /// </summary>
        internal int Length()
        {
            return (int)header.length;
        }

        /// <summary>
        /// Returns the table tag.
        /// </summary>
        internal string Tag()
        {
            return tag;
        }

        /// <summary>
        /// Returns a value indicating whether the table is loaded.
        /// </summary>
        internal bool Loaded()
        {
            return loaded;
        }

        /// <summary>
        /// Returns a value indicating whether the table data is built on writing.
        /// </summary>
        internal bool Deferred()
        {
            return deferred;
        }

        internal override void InitFromStream()
        {
            // SeekToTable positions the stream at the table and supplies its length to
            // ReadContent.
            ReadContent(SeekToTable());
        }

        /// <summary>
        /// Loads the table if it is not loaded yet.
        /// </summary>
        internal void EnsureLoaded()
        {
            // loaded is set only after InitFromStream returns, so a load that throws is retried on
            // the next call.
            if (!Loaded())
            {
                InitFromStream();
                MarkLoaded();
            }
        }

        internal void MarkLoaded()
        {
            loaded = true;
        }

        /// <summary>
        /// Returns a value indicating whether the table ends beyond the stream.
        /// </summary>
        internal bool IsWithinFile()
        {
            // The sum is done in ulong so offset plus length cannot wrap; 0xFFFFFFF0 + 0x20 would
            // wrap to 0x10 in a uint. Returns true when the table ends past the stream.
            return (ulong)header.offset + header.length > stream.GetLength();
        }

        internal void MarkDeferred()
        {
            deferred = true;
        }

        /// <summary>
        /// Returns the length of table data.
        /// </summary>
        internal uint GetLength()
        {
            // Deferred tables report a computed length rather than the length from the directory.
            if (Deferred())
                return ComputeLength();
            return header.length;
        }

        /// <summary>
        /// Writes the table data.
        /// </summary>
        internal void WriteTo(FontWriter writer)
        {
            if (Deferred())
            {
                WriteDeferred(writer);
                return;
            }
            writer.WriteData(stream.GetData(), (int)header.offset, (int)header.length);
        }

        /// <summary>
        /// Returns the checksum of table data.
        /// </summary>
        internal virtual uint ComputeChecksum()
        {
            // Deferred tables return the checksum stored in the header instead of one computed
            // from stream data.
            if (Deferred())
                return header.checksum;
            return CalcChecksum(stream.GetData(), header.offset, header.length);
        }

        /// <summary>
        /// Calculates the checksum as sum of big-endian 32-bit words, the last word padded with zeros.
        /// </summary>
        internal static uint CalcChecksum(byte[] data, uint offset, uint length)
        {
            uint sum = 0;
            // A length of 6 gives one full word plus a word built from the last two bytes, b4 <<
            // 24 | b5 << 16. The sum wraps modulo 2^32 when unchecked.
            uint wordCount = length / 4;
            while (wordCount-- > 0)
            {
                sum += ((uint)data[offset] << 24) | ((uint)data[offset + 1] << 16) |
                    ((uint)data[offset + 2] << 8) | data[offset + 3];
                offset += 4;
            }

            uint rest = length % 4;
            if (rest != 0)
            {
                uint lastWord = (uint)data[offset] << 24;
                if (rest > 1)
                    lastWord |= (uint)data[offset + 1] << 16;
                if (rest > 2)
                    lastWord |= (uint)data[offset + 2] << 8;
                sum += lastWord;
            }
            return sum;
        }

        /// <summary>
        /// Moves the stream to the table data and returns the table length.
        /// </summary>
        internal uint SeekToTable()
        {
            stream.SetPosition(header.offset);
            return header.length;
        }
    }

    /// <summary>
    /// Represents the record of the font table directory.
    /// </summary>
    class TableHeader : TableBase
    {
        internal string tag;
        internal uint checksum;
        internal uint offset;
        internal uint length;

        internal TableHeader(FontReader stream)
            : base(stream)
        {
        }

        internal override void InitFromStream()
        {
            // A directory record is 16 bytes: a 4-byte tag and three 32-bit fields.
            if (stream.GetLength() < stream.GetPosition() + 16)
                throw new TableLoadException(Resources.TableDirectoryIsCorrupted);
            tag = stream.ReadString(4);
            checksum = stream.FxReadUint32();
            offset = stream.FxReadUint32();
            length = stream.FxReadUint32();
        }
    }
}
