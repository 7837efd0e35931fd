/*
 * Parses an APP2 segment whose payload begins with a 12-byte header and two single-byte stream
 * fields, and serves the content after those 14 bytes. ReadContent only records where that content
 * lies and seeks past the segment. GetThumbnailData then returns the content either from the
 * loaded in-memory copy or by reading the source at the recorded position.
 */
using System;

using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
    class PictureInfoBlock : ApplicationSegment
    {
        static readonly string prefix = StringTable.GetPictureInfoPrefix();
        internal PictureInfoBlock(ImageFileSource source)
            : base(source, JpegMarker.App2)
        { }

        const int photoshopSegmentHeaderSize = 12;
        long _photoshopContentPosition;
        int _photoshopContentTotalLength;
        int _bpsStreamType;
        int _bpsStreamNumber;

        internal override void ReadContent()
        {
            ReadLength();

            dataOffset = source.Position;
            dataLength = length - 2;

            // For length 100, dataLength is 98, the two stream bytes sit at offsets 12 and 13, and
            // the content spans 84 bytes starting at dataOffset + 14.
            source.Position += photoshopSegmentHeaderSize;

            _bpsStreamType = source.ReadByte();
            _bpsStreamNumber = source.ReadByte();
            int bpsHeaderSize = 14;

            _photoshopContentPosition = dataOffset + bpsHeaderSize;
            _photoshopContentTotalLength = dataLength - bpsHeaderSize;

            source.Position = dataOffset + dataLength;

        }

        internal byte[] GetThumbnailData()
        {
            byte[] metadata;
            int contentLength;
            if (isDataLoaded)
            {
                // From an in-memory copy the 12-byte header and the two stream bytes are removed,
                // as for content read from the source.
                contentLength = data.Length - photoshopSegmentHeaderSize - 2;
                // A copy of 14 bytes or fewer leaves no content and throws.
                if (contentLength <= 0)
                    throw new Exception(StringTable.GetIncorrectDataMessage());

                metadata = new byte[contentLength];
                Array.Copy(data, photoshopSegmentHeaderSize + 2, metadata, 0, contentLength);
            }
            else
            {
                long oldPosition = source.Position;
                // Seek, read and restore happen under a lock on the stream, so other code locking
                // the same stream cannot move the position between them.
                lock (source.Stream)
                {
                    source.Position = _photoshopContentPosition;
                    metadata = source.ReadBytes(_photoshopContentTotalLength);
                    source.Position = oldPosition;
                }
            }
            return metadata;
        }

        internal override void Write(ImageFileSource source)
        {
            // Loading first ensures data holds the payload written after base.Write.
            if (!isDataLoaded)
                LoadData();

            base.Write(source);
            // write segment data
            source.WriteBytes(data, 0, data.Length);
        }
    }
}
