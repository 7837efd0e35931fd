using System.IO;

using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
    class ExifBlock : ApplicationSegment
    {
        internal ExifBlock()
            : base(JpegMarker.App1)
        { }
        internal ExifBlock(ImageFileSource source)
            : base(source, JpegMarker.App1)
        {
        }
        internal override int GetLength()
        {
            // Length is 2 bytes of the length field, 6 bytes of header and then the payload.
            return 2 + exifCode.Length + data.Length;
        }
        internal override string GetIdentifier()
        {
            return StringTable.GetExifIdentifier();
        }

        static byte[] exifCode = { (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0x00, 0x00 };
        internal static byte[] GetHeader()
        {
            return exifCode;
        }
        /// <summary>
        /// Checks if exif data located in buffer. Also defines exif segment length and exif data length in buffer.
        /// </summary>
        internal override void ReadContent()
        {
            // if exif code not exist
            if (!IsExifHeader(source.Stream))
                return;

            // The segment is only read when the header check passes; otherwise every field keeps
            // its earlier value.
            length = source.ReadUInt16();
            source.Position += exifCode.Length;
            dataOffset = source.Position;
            // The data length leaves out the length field and the 6-byte header; a declared length
            // of 100 gives 92 data bytes.
            dataLength = length - 2 - exifCode.Length;
            source.Position += length - 2 - exifCode.Length;
        }

        internal override bool IsWritable()
        {
            return true;
        }

        // check if buffer is empty or if exif code not exist
        internal static bool IsExifHeader(Stream stream)
        {
            // if buffer is empty
            if (stream == null || !stream.CanRead)
                return false;

            // if EOF
            if (stream.Position + 2 + exifCode.Length >= stream.Length)
                return false;

            long oldPosition = stream.Position;
            stream.Position += 2; // 2 is length of segment;
            byte[] tempExifCode = new byte[exifCode.Length];
            stream.Read(tempExifCode, 0, tempExifCode.Length);
            // The stream position is restored so the header check does not consume any bytes.
            stream.Position = oldPosition;
            return tempExifCode[0] == 0x45 && tempExifCode[1] == 0x78 && tempExifCode[2] == 0x69 && tempExifCode[3] == 0x66 && tempExifCode[4] == 0x00 && tempExifCode[5] == 0x00;
        }

        internal override void Write(ImageFileSource source)
        {
            if (!isDataLoaded)
                LoadData();

            base.Write(source);
            // write exif identifier followed by two zero bytes
            source.WriteChars(StringTable.GetExifIdentifier().ToCharArray(), 0, 4);
            source.WriteByte(0);
            source.WriteByte(0);
            // write Exif data
            source.WriteBytes(data, 0, data.Length);
        }
    }
}
