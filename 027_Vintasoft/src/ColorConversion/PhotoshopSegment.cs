/*
 * Represents an App13 application segment. A static check peeks at a stream for a fixed 14-byte
 * signature, and Write outputs the segment header followed by its data.
 */
namespace ColorConversion
{
    using System;
    using System.IO;
    using Vintasoft.Imaging.Codecs.ImageFiles;

    internal class PhotoshopSegment : ApplicationSegment
    {
        private const int HeaderLength = 14;

        internal PhotoshopSegment(ImageFileSource source) : base(source, JpegMarker.App13)
        {
        }

        /// <summary>
        /// Expects the stream positioned at the segment's 2-byte length field: it skips those
        /// bytes, compares the next 14 with the signature, and restores the position. A null or
        /// unreadable stream throws. With fewer than 17 bytes left it returns false, for example at
        /// Position 0 with Length 16.
        /// </summary>
        internal static bool IsPhotoshopHeader(Stream stream)
        {
            if ((stream == null) || !stream.CanRead)
            {
                throw new InvalidOperationException();
            }
            if (((stream.Position + 2L) + 14L) >= stream.Length)
            {
                return false;
            }
            long position = stream.Position;
            stream.Position += 2L;
            byte[] buffer = new byte[14];
            stream.Read(buffer, 0, 14);
            stream.Position = position;
            return (buffer[0] == 80) && (buffer[1] == 104) && (buffer[2] == 111) && (buffer[3] == 0x74)
                && (buffer[4] == 0x6f) && (buffer[5] == 0x73) && (buffer[6] == 0x68) && (buffer[7] == 111)
                && (buffer[8] == 0x70) && (buffer[9] == 0x20) && (buffer[10] == 0x33) && (buffer[11] == 0x2e)
                && (buffer[12] == 0x30) && (buffer[13] == 0);
        }

        internal override void Write(ImageFileSource target)
        {
            // Data is loaded on demand so the payload exists before the header is written.
            if (!this.isDataLoaded)
            {
                this.LoadData();
            }
            base.Write(target);
            target.WriteBytes(this.data, 0, this.data.Length);
        }
    }
}
