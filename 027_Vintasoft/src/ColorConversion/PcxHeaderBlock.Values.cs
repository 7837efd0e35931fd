using Vintasoft.Imaging;
using Vintasoft.Imaging.Codecs.ImageFiles;
using Vintasoft.Imaging.Codecs.ImageFiles.Pcx;

namespace ColorConversion
{
    internal partial class PcxHeaderBlock
    {

        internal int GetWidth()
        {
            return this.width;
        }

        internal int GetHeight()
        {
            return this.height;
        }

        /// <summary>
        /// Gets the number of bytes in a row of one colour plane.
        /// </summary>
        internal int GetByteWidth()
        {
            return this.bytesPerLine;
        }

        internal Resolution GetResolution()
        {
            return new Resolution(this.horizontalResolution, this.verticalResolution);
        }

        internal bool HasResolution()
        {
            return this.hasResolution;
        }

        internal Palette GetPalette()
        {
            return this.palette;
        }

        /// <summary>
        /// Returns the pixel format of the planes and bits per pixel (palette type 2 marks grayscale).
        /// </summary>
        private PixelFormat ComputePixelFormat()
        {
            // Example: 1 bit × 4 planes and 4 bits × 1 plane both give 4 total bits, so both map
            // to Indexed4.
            int totalBits = this.bitsPerPixel * this.planes;
            // Three 8-bit planes are checked before the switch because 24 total bits has no case
            // there.
            if (this.planes == 3 && this.bitsPerPixel == 8)
                return PixelFormat.Bgr24;
            switch (totalBits)
            {
                case 1:
                    return PixelFormat.BlackWhite;
                case 4:
                    return PixelFormat.Indexed4;
                case 8:
                    // Eight total bits spread over several planes, such as 2 bits × 4 planes,
                    // falls through to the exception.
                    if (this.planes == 1)
                        return this.paletteType == 2 ? PixelFormat.Gray8 : PixelFormat.Indexed8;
                    break;
            }
            // Any other combination, such as 2 bits × 1 plane, is rejected.
            throw new PcxFileException();
        }

        /// <summary>
        /// Writes a palette of 256 colours, 3 bytes (R, G, B) a colour; missing colours are black.
        /// </summary>
        internal void WritePalette(ImageFileSource source, Palette palette)
        {
            // 768 bytes is 256 colours × 3 bytes. The array starts zeroed, so a null palette
            // writes 768 zero bytes.
            byte[] data = new byte[768];
            if (palette != null)
            {
                int[] colors = palette.GetAsArray();
                // Colours past the 256th are dropped.
                for (int i = 0; i < colors.Length && i < 256; i++)
                {
                    // The palette int keeps red in bits 16–23, green in 8–15 and blue in 0–7, and
                    // the top byte is not written. Example: 0xFF804020 is written as 80, 40, 20.
                    data[i * 3] = (byte)(colors[i] >> 16);
                    data[i * 3 + 1] = (byte)(colors[i] >> 8);
                    data[i * 3 + 2] = (byte)colors[i];
                }
            }
            source.WriteBytes(data);
        }

        /// <summary>
        /// Writes the 128-byte header.
        /// </summary>
        protected override void Write(ImageFileSource source)
        {
            // In the PCX format the first byte is always 10.
            source.WriteByte(10);
            source.WriteByte(this.version);
            source.WriteByte(this.encoding);
            source.WriteByte(this.bitsPerPixel);
            // The minimum X and Y are always written as 0, so the image always starts at the
            // origin.
            source.WriteUInt16(0);
            source.WriteUInt16(0);
            // The header stores the inclusive maximum coordinate, so a width of 640 is written as
            // 639. Width and height must be at least 1 to stay in the UInt16 range.
            source.WriteUInt16((ushort)(this.width - 1));
            source.WriteUInt16((ushort)(this.height - 1));
            // Fractional DPI is rounded before the cast. Example: 95.6 is written as 96.
            source.WriteUInt16((ushort)System.Math.Round(this.horizontalResolution));
            source.WriteUInt16((ushort)System.Math.Round(this.verticalResolution));
            // the 16-colour palette of the header
            byte[] headerPalette = new byte[48];
            // The 48-byte header palette holds 16 colours × 3 bytes. It is filled only when the
            // palette has at most 16 colours; otherwise it stays all zero.
            if (this.palette != null && this.palette.ColorCount <= 16)
            {
                int[] colors = this.palette.GetAsArray();
                for (int i = 0; i < colors.Length; i++)
                {
                    headerPalette[i * 3] = (byte)(colors[i] >> 16);
                    headerPalette[i * 3 + 1] = (byte)(colors[i] >> 8);
                    headerPalette[i * 3 + 2] = (byte)colors[i];
                }
            }
            source.WriteBytes(headerPalette);
            // Reserved byte.
            source.WriteByte(0);
            source.WriteByte(this.planes);
            source.WriteUInt16(this.bytesPerLine);
            source.WriteUInt16(this.paletteType);
            // The fields above take 70 bytes (4 single bytes, 6 UInt16 values, 48 palette bytes, 2
            // single bytes, 2 UInt16 values). The 58 zero bytes pad the header to 128.
            source.WriteBytes(new byte[128 - 70]);
        }
    }
}
