/*
 * Holds one 16-byte icon directory record. The fields are width, height and colour count as single
 * bytes, then one skipped byte, then planes and bit count as 16-bit values, then resource size and
 * image offset as 32-bit values. An entry is created either by parsing it from a source at a given
 * offset or from plain values for saving. Parse and Save use the same field order, so a parsed
 * entry writes back the same layout. The only difference is the fourth byte, which is always saved
 * as 0.
 */
namespace ColorConversion
{
    internal class IconDirectoryEntry : Vintasoft.Imaging.Codecs.ImageFiles.ImageFileBlock
    {
        private byte width;
        private byte height;
        private byte colorCount;
        private short planes;
        private short bitCount;
        private int bytesInResource;
        private int imageOffset;
        /// <summary>
        /// Parses immediately at the given offset, so the constructor throws whatever the source's
        /// reads throw on a short or bad stream.
        /// </summary>
        internal IconDirectoryEntry(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, long offset) : base(source, offset)
        {
            Parse();
        }
        
        /// <summary>
        /// Builds an entry with no source (null and offset -1), to be written with Save. The
        /// narrowing casts wrap silently: a width of 256 is stored as 0 because (byte)256 is 0, and
        /// a planes value of 65536 becomes 0.
        /// </summary>
        internal IconDirectoryEntry(int width, int height, int colorCount, int planes, int bitCount, int bytesInResource, int imageOffset) : base(null, -1L)
        {
            this.width = (byte)(width);
            this.height = (byte)(height);
            this.colorCount = (byte)(colorCount);
            this.planes = (short)(planes);
            this.bitCount = (short)(bitCount);
            this.bytesInResource = bytesInResource;
            this.imageOffset = imageOffset;
        }
        
        internal byte Width
        {
            get {
                return width;
            }
        }
        
        internal byte Height
        {
            get {
                return height;
            }
        }
        
        internal byte ColorCount
        {
            get {
                return colorCount;
            }
        }
        
        internal short Planes
        {
            get {
                return planes;
            }
        }
        
        internal short BitCount
        {
            get {
                return bitCount;
            }
        }
        
        internal int BytesInResource
        {
            get {
                return bytesInResource;
            }
        }
        
        internal int ImageOffset
        {
            get {
                return imageOffset;
            }
        }
        
        protected override void Parse()
        {
            width = Source.ReadByte();
            height = Source.ReadByte();
            colorCount = Source.ReadByte();
            // The fourth byte is read only to step past it. Its value is not kept, which is why
            // Save writes a 0 in its place.
            Source.ReadByte();
            planes = Source.ReadInt16();
            bitCount = Source.ReadInt16();
            bytesInResource = Source.ReadInt32();
            imageOffset = Source.ReadInt32();
        }

        /// <summary>
        /// Writes 1+1+1+1+2+2+4+4 = 16 bytes in exactly the order Parse reads them.
        /// </summary>
        public override void Save(Vintasoft.Imaging.Codecs.ImageFiles.ImageFileSource source, Vintasoft.Imaging.Utils.IProgressController progressController)
        {
            source.WriteByte(width);
            source.WriteByte(height);
            source.WriteByte(colorCount);
            source.WriteByte(0);
            source.WriteInt16(planes);
            source.WriteInt16(bitCount);
            source.WriteInt32(bytesInResource);
            source.WriteInt32(imageOffset);
        }
    }
}
