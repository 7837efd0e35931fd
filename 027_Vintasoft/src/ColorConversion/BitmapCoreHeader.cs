using Vintasoft.Imaging.Codecs.ImageFiles;

namespace ColorConversion
{
    /// <summary>
    /// Bitmap header with 16-bit dimensions that is followed by a color table of RGB triples.
    /// </summary>
    internal class BitmapCoreHeader : BitmapInfoHeader
    {

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BitmapCoreHeader"/> class.
        /// </summary>
        /// <param name="source">The source of the file.</param>
        /// <param name="offset">The offset of the header.</param>
        /// <param name="length">The length of the header.</param>
        internal BitmapCoreHeader(ImageFileSource source, uint offset, uint length)
            : base(source, offset, length)
        {
        }

        #endregion



        #region Methods

        /// <summary>
        /// Reads the header and the color table.
        /// </summary>
        protected override void Parse()
        {
            // Width and height are 16-bit values in this header.
            Width2(Source.ReadUInt16());
            SetHeight(Source.ReadUInt16());
            // skip the planes count
            Source.Position += 2;
            SetBitCount((BlockSize)Source.ReadUInt16());
            if (GetBitCount() == BlockSize.Bits1 || GetBitCount() == BlockSize.Bits4 || GetBitCount() == BlockSize.Bits8)
            {
                // Table size is 2 << (bits − 1), that is 2^bits: 2, 16 or 256 entries. This
                // assumes the BlockSize values equal the bit counts.
                int[] colors = new int[2 << ((ushort)GetBitCount() - 1)];
                byte[] bytes = Source.ReadBytes(3 * colors.Length);
                for (int i = 0, offset = 0; i < colors.Length; i++, offset += 3)
                {
                    // Each entry is stored as three bytes in blue, green, red order with no fourth
                    // byte; every colour is made opaque.
                    colors[i] = bytes[offset] | (bytes[offset + 1] << 8) | (bytes[offset + 2] << 16) | unchecked((int)0xFF000000);
                }
                SetPaletteColors(colors);
                // The colour table is counted as part of this header's length.
                SetLength((uint)(Length + bytes.Length));
            }
            // 16-bit images in this header are read top-down.
            if (GetBitCount() == BlockSize.Bits16)
            {
                SetOrientation(Orientation.TopDown);
            }
        }

        /// <summary>
        /// Writes the header and the color table.
        /// </summary>
        /// <param name="source">The destination source.</param>
        protected override void Write(ImageFileSource source)
        {
            // The header size written is 12 bytes, which is what marks this short header form.
            source.WriteUInt32(12);
            // Width and height are cut to 16 bits; values above 65535 wrap.
            source.WriteUInt16((ushort)GetWidth());
            source.WriteUInt16((ushort)GetHeight());
            // planes count
            source.WriteUInt16(1);
            source.WriteUInt16((ushort)GetBitCount());
            if (GetBitCount() == BlockSize.Bits1 || GetBitCount() == BlockSize.Bits4 || GetBitCount() == BlockSize.Bits8)
            {
                int[] colors = GetPaletteColors();
                byte[] bytes = new byte[colors.Length * 3];
                // Alpha is dropped and each colour is written as blue, green, red. The number of
                // colours written is the palette's length, not a size taken from the bit count.
                for (int i = 0, offset = 0; i < colors.Length; i++, offset += 3)
                {
                    int color = colors[i];
                    bytes[offset] = (byte)color;
                    bytes[offset + 1] = (byte)(color >> 8);
                    bytes[offset + 2] = (byte)(color >> 16);
                }
                source.WriteBytes(bytes);
            }
        }

        #endregion

    }
}
