using ColorConversion;

namespace Vintasoft.Imaging.Codecs.ImageFiles.Jpeg
{
    /// <summary>
    /// The JFIF APP0 segment: version, density and an uncompressed 24-bit RGB thumbnail.
    /// </summary>
    internal class AppSegmentJfif : ApplicationSegment
    {
        /// <summary>
        /// The identifier bytes that follow the segment length field. HasBytes compares against
        /// them and ReadContent skips over them.
        /// </summary>
        static readonly byte[] identifier = new byte[] { 0x4A, 0x46, 0x49, 0x46, 0x00 };

        internal byte majorVersion = 1;
        internal byte minorVersion = 1;
        internal JfifResolutionUnit units = JfifResolutionUnit.PixelAspectRatio;
        internal int xDensity = 1;
        internal int yDensity = 1;
        internal int thumbnailWidth;
        internal int thumbnailHeight;
        internal byte[] thumbnailRgb = new byte[0];

        internal AppSegmentJfif()
            : base(JpegMarker.APP0)
        {
        }

        internal AppSegmentJfif(ImageFileSource source)
            : base(source, JpegMarker.APP0)
        {
        }

        /// <summary>
        /// Tells whether the stream (at a segment length field) holds a JFIF APP0 segment.
        /// </summary>
        internal static bool IsJfifHeader(System.IO.Stream stream) =>
            HasBytes(stream, identifier);

        /// <summary>
        /// Peeks at expected.Length bytes after the 2-byte length field, then restores the position
        /// so the segment can still be read from its start. Returns false when the stream is too
        /// short to hold them.
        /// </summary>
        internal static bool HasBytes(System.IO.Stream stream, byte[] expected)
        {
            if (stream.Position + 2 + expected.Length > stream.Length)
                return false;
            long position = stream.Position;
            stream.Position += 2;
            byte[] buffer = new byte[expected.Length];
            stream.Read(buffer, 0, buffer.Length);
            stream.Position = position;
            for (int i = 0; i < expected.Length; i++)
                if (buffer[i] != expected[i])
                    return false;
            return true;
        }

        /// <summary>
        /// The length field counts itself (2), the identifier, 9 bytes of version, units, densities
        /// and thumbnail size, and the thumbnail. With no thumbnail this is 2 + 5 + 9 = 16.
        /// </summary>
        internal override int GetLength() =>
            2 + identifier.Length + 9 + this.thumbnailRgb.Length;

        internal override void ReadContent()
        {
            this.length = this.source.ReadUInt16();
            this.source.Position += identifier.Length;
            this.majorVersion = this.source.ReadByte();
            this.minorVersion = this.source.ReadByte();
            this.units = (JfifResolutionUnit)this.source.ReadByte();
            this.xDensity = this.source.ReadUInt16();
            this.yDensity = this.source.ReadUInt16();
            this.thumbnailWidth = this.source.ReadByte();
            this.thumbnailHeight = this.source.ReadByte();
            // Whatever follows the fixed fields is the thumbnail. A length shorter than the fixed
            // fields gives an empty thumbnail instead of a negative read.
            int thumbnailLength = this.length - 2 - identifier.Length - 9;
            this.thumbnailRgb = this.source.ReadBytes(System.Math.Max(0, thumbnailLength));
        }

        /// <summary>
        /// Gets the resolution in dots per inch, or null when the segment gives only an aspect ratio.
        /// </summary>
        internal Resolution? GetResolution()
        {
            switch (this.units)
            {
                case JfifResolutionUnit.DotsPerInch:
                    return new Resolution(this.xDensity, this.yDensity);
                case JfifResolutionUnit.DotsPerCm:
                    // An inch is 2.54 cm, so 118 dots per cm gives about 299.7 dpi.
                    return new Resolution(this.xDensity * 2.54f, this.yDensity * 2.54f);
            }
            return null;
        }

        internal override void Write(ImageFileSource target)
        {
            base.Write(target);
            target.WriteBytes(identifier, 0, identifier.Length);
            target.WriteByte(this.majorVersion);
            target.WriteByte(this.minorVersion);
            target.WriteByte((byte)this.units);
            // The casts keep only the low bits, so densities must be within 0 to 65535 and
            // thumbnail sizes within 0 to 255. thumbnailRgb has to hold 3 × width × height bytes
            // for the sizes to describe it.
            target.WriteUInt16((ushort)this.xDensity);
            target.WriteUInt16((ushort)this.yDensity);
            target.WriteByte((byte)this.thumbnailWidth);
            target.WriteByte((byte)this.thumbnailHeight);
            target.WriteBytes(this.thumbnailRgb, 0, this.thumbnailRgb.Length);
        }
    }
}
