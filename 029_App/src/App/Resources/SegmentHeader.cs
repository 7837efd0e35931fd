using System.Collections.Generic;

using Vintasoft.Imaging.Codecs.ImageFiles;

namespace App.Resources
{
    /// <summary>
    /// The header of a JBIG2 segment (ITU-T T.88, 7.2): segment number, flags, referred-to segments
    /// with their retention bits, page association and data length. All numbers are big-endian.
    /// </summary>
    internal sealed class SegmentHeader : ImageFileBlock
    {
        #region Fields

        private int segmentNumber;
        private RecordTag segmentType;
        private bool retainFlag;
        private bool largePageAssociation;
        private uint referredSegmentCount;
        private byte[] retainBits = new byte[1];
        private List<int> referredSegments = new List<int>();
        private int pageAssociation;
        private int dataLength;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SegmentHeader"/> class, read from the source.
        /// </summary>
        /// <param name="source">The source stream of bytes.</param>
        /// <param name="offset">Offset of this header.</param>
        internal SegmentHeader(ImageFileSource source, long offset)
            : base(source, offset)
        {
            Parse();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SegmentHeader"/> class.
        /// </summary>
        internal SegmentHeader()
            : base(null, 0)
        {
        }

        #endregion



        #region Methods

        #region INTERNAL

        internal int GetSegmentNumber()
        {
            return segmentNumber;
        }

        internal void SetSegmentNumber(int value)
        {
            segmentNumber = value;
        }

        internal RecordTag GetSegmentType()
        {
            return segmentType;
        }

        internal void SetSegmentType(RecordTag value)
        {
            segmentType = value;
        }

        /// <summary>
        /// Returns the "deferred non-retain" flag (bit 7 of the segment header flags).
        /// </summary>
        internal bool GetRetainFlag()
        {
            return retainFlag;
        }

        internal void SetRetainFlag(bool value)
        {
            retainFlag = value;
        }

        /// <summary>
        /// Returns a value indicating whether the page association is written in 4 bytes.
        /// </summary>
        internal bool GetLargePageAssociation()
        {
            return largePageAssociation;
        }

        internal void SetLargePageAssociation(bool value)
        {
            largePageAssociation = value;
        }

        internal uint GetReferredSegmentCount()
        {
            return referredSegmentCount;
        }

        internal void SetReferredSegmentCount(uint value)
        {
            referredSegmentCount = value;
        }

        /// <summary>
        /// Returns the retention bits: bit 0 is this segment, bit i the i-th referred-to segment.
        /// </summary>
        internal byte[] GetRetainBits()
        {
            return retainBits;
        }

        internal void SetRetainBits(byte[] value)
        {
            retainBits = value;
        }

        internal List<int> GetReferredSegments()
        {
            return referredSegments;
        }

        internal void SetReferredSegments(List<int> value)
        {
            referredSegments = value;
        }

        internal int GetPageAssociation()
        {
            return pageAssociation;
        }

        internal void SetPageAssociation(int value)
        {
            pageAssociation = value;
        }

        internal int GetDataLength()
        {
            return dataLength;
        }

        internal void SetDataLength(int value)
        {
            dataLength = value;
        }

        /// <summary>
        /// Returns the bytes of this header.
        /// </summary>
        internal byte[] GetBytes()
        {
            ByteWriter block = new ByteWriter();
            block.WriteInt32(segmentNumber, 4);
            byte flags = (byte)((byte)segmentType & 0x3F);
            if (largePageAssociation)
                flags |= 0x40;
            if (retainFlag)
                flags |= 0x80;
            block.WriteByte(flags);

            // short form: 3 bits of count and 5 retention bits; long form: 7, a 29-bit count
            // and (count + 1) retention bits rounded up to bytes
            if (referredSegmentCount <= 4)
            {
                block.WriteByte((byte)((referredSegmentCount << 5) | (uint)(GetRetainByte(0) & 0x1F)));
            }
            else
            {
                block.Write((7u << 29) | referredSegmentCount, 4);
                int count = ((int)referredSegmentCount + 8) / 8;
                for (int i = 0; i < count; i++)
                    block.WriteByte(GetRetainByte(i));
            }

            int referredSize = GetReferredSegmentNumberSize();
            for (int i = 0; i < referredSegmentCount; i++)
                block.WriteInt32(referredSegments[i], referredSize);

            block.WriteInt32(pageAssociation, largePageAssociation ? 4 : 1);
            block.WriteInt32(dataLength, 4);
            return block.ToArray();
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Parses this header from the source.
        /// </summary>
        protected override void Parse()
        {
            this.Source.Position = this.Offset;
            segmentNumber = ReadBigEndian(4);
            byte flags = this.Source.ReadByte();
            segmentType = (RecordTag)(flags & 0x3F);
            largePageAssociation = (flags & 0x40) != 0;
            retainFlag = (flags & 0x80) != 0;

            byte first = this.Source.ReadByte();
            if ((first >> 5) == 7)
            {
                this.Source.Position = this.Source.Position - 1;
                referredSegmentCount = (uint)ReadBigEndian(4) & 0x1FFFFFFF;
                retainBits = this.Source.ReadBytes(((int)referredSegmentCount + 8) / 8);
            }
            else
            {
                referredSegmentCount = (uint)(first >> 5);
                retainBits = new byte[] { (byte)(first & 0x1F) };
            }

            int referredSize = GetReferredSegmentNumberSize();
            referredSegments = new List<int>();
            for (int i = 0; i < referredSegmentCount; i++)
                referredSegments.Add(ReadBigEndian(referredSize));

            pageAssociation = ReadBigEndian(largePageAssociation ? 4 : 1);
            dataLength = ReadBigEndian(4);
            SetLength(this.Source.Position - this.Offset);
        }

        /// <summary>
        /// Writes this header to the source.
        /// </summary>
        /// <param name="source">The source stream of bytes.</param>
        protected override void Write(ImageFileSource source)
        {
            source.WriteBytes(GetBytes());
        }

        /// <summary>
        /// Returns the size, in bytes, of a referred-to segment number (T.88, 7.2.5).
        /// </summary>
        private int GetReferredSegmentNumberSize()
        {
            if (segmentNumber <= 256)
                return 1;
            if (segmentNumber <= 65536)
                return 2;
            return 4;
        }

        private byte GetRetainByte(int index)
        {
            if (retainBits == null || index >= retainBits.Length)
                return 0;
            return retainBits[index];
        }

        private int ReadBigEndian(int count)
        {
            int value = 0;
            for (int i = 0; i < count; i++)
                value = (value << 8) | this.Source.ReadByte();
            return value;
        }

        #endregion

        #endregion
    }
}
