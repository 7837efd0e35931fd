/*
 * Models a JPEG APP14 segment whose payload carries a transform code at offset 11, either built
 * from a JPEG color space or parsed from a file source. Both paths set the same flag, with any
 * nonzero code meaning true. Write loads the payload into memory before emitting it.
 */
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Jpeg;

namespace ColorConversion
{
    class AdobeApp14Block : ApplicationSegment
    {
        bool _hasTransform;

        internal bool HasTransform() => _hasTransform;

        internal AdobeApp14Block(ImageFileSource source)
            : base(source, JpegMarker.App14)
        { }
        internal AdobeApp14Block(JpegColorSpace jpegColorSpace)
            : base(JpegMarker.App14)
        {
            byte[] data = new byte[12] { 65, 100, 111, 98, 101, 0,
                100, 0, 0,0, 0, 0};

            byte transform;
            // YCbCr gives 1, YCbCrK gives 2, and RGB or any other color space gives 0, which
            // leaves HasTransform false.
            switch (jpegColorSpace)
            {
                case JpegColorSpace.YCbCr:
                    transform = 1;
                    break;
                case JpegColorSpace.YCbCrK:
                    transform = 2;
                    break;
                case JpegColorSpace.RGB:
                default:
                    transform = 0;
                    break;
            }
            data[11] = transform;
            SetData(data);

            _hasTransform = transform != 0;
        }

        internal override int GetLength()
        {
            return length;
        }
        internal override void ReadContent()
        {
            ReadLength();

            dataOffset = source.Position;
            dataLength = length - 2;

            // Skipping 5 bytes and three 16-bit fields moves 11 bytes past dataOffset, the same
            // slot the writing constructor fills; the final seek then lands on the segment end
            // however much was read.
            source.ReadBytes(5);
            source.ReadUInt16();
            source.ReadUInt16();
            source.ReadUInt16();
            byte transform = source.ReadByte();
            _hasTransform = transform != 0;

            source.Position = dataOffset + dataLength;
        }

        internal override bool IsWritable()
        {
            return true;
        }

        internal override void Write(ImageFileSource source)
        {
            if (!isDataLoaded)
                LoadData();

            base.Write(source);
            // write segment data
            source.WriteBytes(data, 0, data.Length);
        }
    }
}
