/*
 * Reads and writes the fixed 14-byte header that opens a BMP file: the two-byte "BM" signature,
 * the file size, four reserved bytes and the offset of the pixel data. The constructor that takes
 * a source parses at that source's current position. The parameterless one builds a detached
 * header whose fields are filled through the setters before Write emits them. IsValidFormat only
 * sniffs the signature from a raw stream.
 */
namespace ColorConversion
{
    using Vintasoft.Imaging.Codecs.ImageFiles;

    internal class BmpFileHeader : ImageFileBlock
    {
        private const uint HeaderSize = 14;
        private static byte[] Signature = new byte[] { 0x42, 0x4d };
        private uint fileSize;
        private uint pixelDataOffset;

        /// <summary>
        /// The block's offset is captured from source.Position before Parse advances the source
        /// past the 14 header bytes.
        /// </summary>
        internal BmpFileHeader(ImageFileSource source) : base(source, source.Position)
        {
            base.SetLength(14L);
            this.Parse();
        }

        /// <summary>
        /// The null source makes the base class mark this block virtual.
        /// </summary>
        internal BmpFileHeader() : base(null, -1L)
        {
            base.SetLength(14L);
        }

        protected override void Parse()
        {
            if ((base.Source.ReadByte() != Signature[0]) || (base.Source.ReadByte() != Signature[1]))
            {
                // Thrown before any field is read, so a failed parse leaves fileSize and
                // pixelDataOffset at zero.
                throw new Vintasoft.Imaging.Codecs.ImageFiles.Bmp.BmpFileException(SegmentKind.InvalidSignature);
            }
            this.fileSize = base.Source.ReadUInt32();
            ImageFileSource source = base.Source;
            // Skips the two reserved 16-bit fields, which Write emits as zeros, so the pixel data
            // offset is read from the right place.
            source.Position += 4L;
            this.pixelDataOffset = base.Source.ReadUInt32();
        }

        protected override void Write(ImageFileSource source)
        {
            source.WriteBytes(Signature);
            source.WriteUInt32(this.fileSize);
            source.WriteUInt16(0);
            source.WriteUInt16(0);
            source.WriteUInt32(this.pixelDataOffset);
        }

        internal uint GetPixelDataOffset()
        {
            return this.pixelDataOffset;
        }

        internal void SetPixelDataOffset(uint offset)
        {
            this.pixelDataOffset = offset;
        }

        internal uint GetFileSize()
        {
            return this.fileSize;
        }

        internal void SetFileSize(uint size)
        {
            this.fileSize = size;
        }

        /// <summary>
        /// Determines whether the stream starts with the signature of a BMP file; moves the stream.
        /// </summary>
        internal static bool IsValidFormat(System.IO.Stream stream)
        {
            // Short-circuits: a wrong first byte reads only one byte. ReadByte returns -1 at end
            // of stream, which never matches, so a stream shorter than two bytes gives false.
            return stream.ReadByte() == Signature[0] && stream.ReadByte() == Signature[1];
        }
    }
}
