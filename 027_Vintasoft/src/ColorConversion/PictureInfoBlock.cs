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

        internal override void ReadParameters()
        {
            _ParseSegmentBase();

            _dataPosition = _source.Position;
            // The two bytes of the length field are not part of the data.
            _dataLength = _segmentLength - 2;

            // The 12-byte header is skipped to reach the two stream identifier bytes.
            _source.Position += photoshopSegmentHeaderSize;

            _bpsStreamType = _source.ReadByte();
            _bpsStreamNumber = _source.ReadByte();
            // Content starts 14 bytes into the data: the 12-byte header plus the two stream bytes.
            int bpsHeaderSize = 14;

            _photoshopContentPosition = _dataPosition + bpsHeaderSize;
            _photoshopContentTotalLength = _dataLength - bpsHeaderSize;

            // The position ends after the segment however much of it was read.
            _source.Position = _dataPosition + _dataLength;

        }

        internal byte[] GetThumbnailData()
        {
            byte[] metadata;
            int contentLength;
            if (HasDataCopy())
            {
                // From an in-memory copy only the 12-byte header is removed, so the result starts
                // 2 bytes earlier than content read from the source.
                contentLength = _dataCopy.Length - photoshopSegmentHeaderSize;
                // A copy of 12 bytes or fewer leaves no content and throws.
                if (contentLength <= 0)
                    throw new Exception(StringTable.GetIncorrectDataMessage());

                metadata = new byte[contentLength];
                Array.Copy(_dataCopy, photoshopSegmentHeaderSize, metadata, 0, contentLength);
            }
            else
            {
                long oldPosition = _source.Position;
                // Locking the shared stream keeps the seek and the read together when other
                // readers use the same stream; the old position is restored afterwards.
                lock (_source.Stream)
                {
                    _source.Position = _photoshopContentPosition;
                    metadata = _source.ReadBytes(_photoshopContentTotalLength);
                    _source.Position = oldPosition;
                }
            }
            return metadata;
        }

        internal override void WriteData(ImageFileSource source)
        {
            if (!_isParsed)
                Parse();

            base.WriteData(source);
            // write segment data
            source.WriteBytes(_dataCopy, 0, _dataCopy.Length);
        }
    }
}
