/*
 * Represents an App1 application segment. A static check looks for a fixed 29-byte signature, and
 * Write emits the segment header followed by its payload.
 */
namespace ColorConversion
{
    using System;
    using System.IO;
    using Vintasoft.Imaging.Codecs.ImageFiles;

    internal class XmpSegment : ApplicationSegment
    {
        private const int HeaderLength = 0x1d;

        internal XmpSegment(ImageFileSource source) : base(source, JpegMarker.App1)
        {
        }

        /// <summary>
        /// Call with the stream at the segment's 2-byte length field. The check skips that field,
        /// reads 29 bytes, compares them and restores the original position, so the caller's read
        /// position is unchanged. A null or unreadable stream throws InvalidOperationException.
        /// With fewer than 32 bytes remaining, such as Position 10 and Length 41, it returns false
        /// without reading.
        /// </summary>
        internal static bool IsXmpHeader(Stream stream)
        {
            if ((stream == null) || !stream.CanRead)
            {
                throw new InvalidOperationException();
            }
            if (((stream.Position + 2L) + 29L) >= stream.Length)
            {
                return false;
            }
            long position = stream.Position;
            stream.Position += 2L;
            byte[] buffer = new byte[0x1d];
            stream.Read(buffer, 0, 0x1d);
            stream.Position = position;
            return (buffer[0] == 0x68) && (buffer[1] == 0x74) && (buffer[2] == 0x74) && (buffer[3] == 0x70)
                && (buffer[4] == 0x3a) && (buffer[5] == 0x2f) && (buffer[6] == 0x2f) && (buffer[7] == 110)
                && (buffer[8] == 0x73) && (buffer[9] == 0x2e) && (buffer[10] == 0x61) && (buffer[11] == 100)
                && (buffer[12] == 0x6f) && (buffer[13] == 0x62) && (buffer[14] == 0x65) && (buffer[15] == 0x2e)
                && (buffer[0x10] == 0x63) && (buffer[0x11] == 0x6f) && (buffer[0x12] == 0x6d) && (buffer[0x13] == 0x2f)
                && (buffer[20] == 120) && (buffer[0x15] == 0x61) && (buffer[0x16] == 0x70) && (buffer[0x17] == 0x2f)
                && (buffer[0x18] == 0x31) && (buffer[0x19] == 0x2e) && (buffer[0x1a] == 0x30) && (buffer[0x1b] == 0x2f)
                && (buffer[0x1c] == 0);
        }

        internal override void Write(ImageFileSource target)
        {
            // LoadData runs first when needed, because data is written right after the base
            // header.
            if (!this.isDataLoaded)
            {
                this.LoadData();
            }
            base.Write(target);
            target.WriteBytes(this.data, 0, this.data.Length);
        }
    }
}
