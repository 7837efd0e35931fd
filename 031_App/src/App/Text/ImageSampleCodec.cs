using System;
using System.Drawing;
using Vintasoft.Imaging;

namespace App.Text
{
    /// <summary>
    /// Sample data of a PDF image XObject (PDF 32000-1, 8.9.3 "Sample representation"):
    /// rows of samples, each row starting at a byte boundary, components packed
    /// most significant bit first, 16-bit samples high byte first.
    /// Converts the samples of DeviceGray, DeviceRGB, DeviceCMYK and Indexed images
    /// from and to <see cref="VintasoftImage"/> pixels.
    /// </summary>
    internal sealed class ImageSampleCodec
    {
        #region Nested type

        /// <summary>
        /// The colour space family of the samples.
        /// </summary>
        internal enum SampleColorSpace
        {
            Gray,
            Rgb,
            Cmyk,
            Indexed
        }

        #endregion



        #region Fields

        internal int Width;
        internal int Height;
        internal int BitsPerComponent;
        internal SampleColorSpace ColorSpace;
        /// <summary>
        /// Colours of an Indexed image (ARGB).
        /// </summary>
        internal int[] Palette;
        /// <summary>
        /// The samples.
        /// </summary>
        internal byte[] Samples;
        /// <summary>
        /// 8-bit alpha samples (soft mask), or null.
        /// </summary>
        internal byte[] AlphaSamples;
        /// <summary>
        /// A value indicating whether the Decode array inverts the samples (Decode [1 0 ...]).
        /// </summary>
        internal bool InvertedDecode;

        #endregion



        #region Properties

        /// <summary>
        /// Gets the number of colour components a sample holds.
        /// </summary>
        internal int ComponentCount
        {
            get
            {
                switch (ColorSpace)
                {
                    case SampleColorSpace.Rgb:
                        return 3;
                    case SampleColorSpace.Cmyk:
                        return 4;
                    default:
                        return 1;
                }
            }
        }

        /// <summary>
        /// Gets the length, in bytes, of a sample row.
        /// </summary>
        internal int RowLength
        {
            // Rows end on a byte boundary: width 10 at 1-bit gray takes (10 + 7) / 8 = 2 bytes;
            // 8-bit RGB takes 30.
            get { return (Width * ComponentCount * BitsPerComponent + 7) / 8; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Reads the samples of the specified image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="withAlpha">A value indicating whether the alpha channel is read into <see cref="AlphaSamples"/>.</param>
        internal static ImageSampleCodec FromImage(VintasoftImage image, bool withAlpha)
        {
            ImageSampleCodec result = new ImageSampleCodec();
            int width = image.Width;
            int height = image.Height;
            result.Width = width;
            result.Height = height;
            PixelFormat pixelFormat = image.PixelFormat;
            int[] palette = null;
            switch (pixelFormat)
            {
                case PixelFormat.BlackWhite:
                case PixelFormat.Indexed1:
                case PixelFormat.Indexed4:
                case PixelFormat.Indexed8:
                    // Palette images keep their bits per pixel as bits per component.
                    result.BitsPerComponent = VintasoftBitmap.GetBitsPerPixel(pixelFormat);
                    palette = image.Palette.GetAsArray();
                    // A palette that is exactly the gray ramp of its depth becomes DeviceGray; the
                    // reversed ramp becomes DeviceGray with an inverted Decode; any other palette
                    // stays Indexed.
                    if (IsGrayRamp(palette, result.BitsPerComponent, false))
                    {
                        result.ColorSpace = SampleColorSpace.Gray;
                    }
                    else if (IsGrayRamp(palette, result.BitsPerComponent, true))
                    {
                        result.ColorSpace = SampleColorSpace.Gray;
                        result.InvertedDecode = true;
                    }
                    else
                    {
                        result.ColorSpace = SampleColorSpace.Indexed;
                        result.Palette = palette;
                    }
                    break;
                case PixelFormat.Gray8:
                    result.BitsPerComponent = 8;
                    result.ColorSpace = SampleColorSpace.Gray;
                    break;
                case PixelFormat.Gray16:
                    result.BitsPerComponent = 16;
                    result.ColorSpace = SampleColorSpace.Gray;
                    break;
                case PixelFormat.Bgr48:
                case PixelFormat.Bgra64:
                    result.BitsPerComponent = 16;
                    result.ColorSpace = SampleColorSpace.Rgb;
                    break;
                // Every other format is written as 8-bit RGB, three bytes per pixel.
                default:
                    result.BitsPerComponent = 8;
                    result.ColorSpace = SampleColorSpace.Rgb;
                    break;
            }

            // RowLength depends on BitsPerComponent and ColorSpace, so it must be read after the
            // switch sets them.
            int rowLength = result.RowLength;
            byte[] samples = new byte[rowLength * height];
            // Only Bgra32 and Bgra64 carry alpha, kept as one byte per pixel; for Bgra64 that is
            // the high byte of the little-endian 16-bit value.
            bool hasAlpha = withAlpha && (pixelFormat == PixelFormat.Bgra32 || pixelFormat == PixelFormat.Bgra64);
            byte[] alpha = hasAlpha ? new byte[width * height] : null;
            bool alphaIsUsed = false;

            PixelManipulator pm = image.GetPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.Read);
            try
            {
                // Sized by the larger of row width and stride magnitude, as the stride may be
                // negative.
                byte[] row = new byte[Math.Max(pm.RowWidthInBytes, Math.Abs(pm.Stride))];
                for (int y = 0; y < height; y++)
                {
                    int offset = y * rowLength;
                    // 5- and 6-bit channels are read as ARGB colours, giving 8-bit components.
                    if (pixelFormat == PixelFormat.Bgr555 || pixelFormat == PixelFormat.Bgr565)
                    {
                        for (int x = 0; x < width; x++)
                        {
                            int argb = pm.GetPixelArgbColor(x, y);
                            samples[offset++] = (byte)(argb >> 16);
                            samples[offset++] = (byte)(argb >> 8);
                            samples[offset++] = (byte)argb;
                        }
                        continue;
                    }
                    pm.ReadRowData(y, row);
                    switch (pixelFormat)
                    {
                        case PixelFormat.Gray16:
                            // little-endian pixels -> high byte first
                            for (int x = 0; x < width; x++)
                            {
                                samples[offset++] = row[x * 2 + 1];
                                samples[offset++] = row[x * 2];
                            }
                            break;
                        case PixelFormat.Bgr24:
                        case PixelFormat.Bgr32:
                        case PixelFormat.Bgra32:
                            {
                                int step = pixelFormat == PixelFormat.Bgr24 ? 3 : 4;
                                for (int x = 0, i = 0; x < width; x++, i += step)
                                {
                                    // Pixel bytes run B, G, R (A); samples run R, G, B.
                                    samples[offset++] = row[i + 2];
                                    samples[offset++] = row[i + 1];
                                    samples[offset++] = row[i];
                                    if (hasAlpha)
                                    {
                                        alpha[y * width + x] = row[i + 3];
                                        if (row[i + 3] != 255)
                                            alphaIsUsed = true;
                                    }
                                }
                                break;
                            }
                        case PixelFormat.Bgr48:
                        case PixelFormat.Bgra64:
                            {
                                int step = pixelFormat == PixelFormat.Bgr48 ? 6 : 8;
                                for (int x = 0, i = 0; x < width; x++, i += step)
                                {
                                    // Reversing the six bytes of a little-endian BGR pixel swaps
                                    // both channel and byte order: R high, R low, G high, G low, B
                                    // high, B low.
                                    samples[offset++] = row[i + 5];
                                    samples[offset++] = row[i + 4];
                                    samples[offset++] = row[i + 3];
                                    samples[offset++] = row[i + 2];
                                    samples[offset++] = row[i + 1];
                                    samples[offset++] = row[i];
                                    if (hasAlpha)
                                    {
                                        alpha[y * width + x] = row[i + 7];
                                        if (row[i + 7] != 255)
                                            alphaIsUsed = true;
                                    }
                                }
                                break;
                            }
                        default:
                            // 1, 4 and 8 bit rows are stored as PDF stores them
                            Array.Copy(row, 0, samples, offset, rowLength);
                            break;
                    }
                }
            }
            finally
            {
                // Runs even when a row read throws, so the pixels are never left locked.
                pm.UnlockPixels();
                image.ClosePixelManipulator(false);
            }

            result.Samples = samples;
            // Alpha that is 255 everywhere gives no soft mask, so AlphaSamples stays null.
            if (alphaIsUsed)
                result.AlphaSamples = alpha;
            return result;
        }

        /// <summary>
        /// Creates an image from the samples.
        /// </summary>
        internal VintasoftImage ToImage()
        {
            // Both dimensions must be positive; the buffers are sized from them.
            if (Width <= 0 || Height <= 0)
                throw new ArgumentException("Width/Height");
            int bpc = BitsPerComponent;
            int componentCount = ComponentCount;
            int rowLength = RowLength;
            // Short or absent samples are zero-padded to rowLength * Height; this replaces Samples
            // on this object.
            if (Samples == null || Samples.Length < rowLength * Height)
            {
                // missing samples at the end of the stream are taken as zero
                byte[] samples = new byte[rowLength * Height];
                if (Samples != null)
                    Array.Copy(Samples, samples, Samples.Length);
                Samples = samples;
            }

            PixelFormat pixelFormat;
            int[] palette = null;
            // Gray below 8 bits is stored as an indexed image over a generated ramp.
            if (ColorSpace == SampleColorSpace.Indexed || (ColorSpace == SampleColorSpace.Gray && bpc < 8))
            {
                if (ColorSpace == SampleColorSpace.Indexed)
                {
                    palette = Palette;
                }
                else
                {
                    int count = 1 << bpc;
                    palette = new int[count];
                    for (int i = 0; i < count; i++)
                    {
                        // For 2 bits the ramp is 0, 85, 170, 255, reversed under an inverted
                        // Decode; IsGrayRamp uses the same formula, so a round trip keeps the
                        // colour space.
                        int gray = i * 255 / (count - 1);
                        if (InvertedDecode)
                            gray = 255 - gray;
                        palette[i] = unchecked((int)0xFF000000) | (gray << 16) | (gray << 8) | gray;
                    }
                }
                // 2-bit samples use Indexed4 and are repacked into nibbles below.
                if (bpc == 1)
                    pixelFormat = PixelFormat.Indexed1;
                else if (bpc <= 4)
                    pixelFormat = PixelFormat.Indexed4;
                else
                    pixelFormat = PixelFormat.Indexed8;
            }
            else if (ColorSpace == SampleColorSpace.Gray)
            {
                pixelFormat = bpc == 16 ? PixelFormat.Gray16 : PixelFormat.Gray8;
            }
            else
            {
                pixelFormat = PixelFormat.Bgr24;
            }
            // Alpha is written only for RGB and CMYK output, which becomes Bgra32.
            if (AlphaSamples != null && pixelFormat == PixelFormat.Bgr24)
                pixelFormat = PixelFormat.Bgra32;

            int destBpp = VintasoftBitmap.GetBitsPerPixel(pixelFormat);
            int destRowLength = (Width * destBpp + 7) / 8;
            VintasoftImage image = new VintasoftImage(Width, Height, pixelFormat);
            if (palette != null)
            {
                // The palette is fitted to 2^bpp entries: extra colours are cut, missing ones stay
                // 0.
                int[] colors = new int[1 << destBpp];
                Array.Copy(palette, colors, Math.Min(palette.Length, colors.Length));
                image.Palette.SetColors(colors);
            }
            byte[] destRow = new byte[destRowLength];
            PixelManipulator pm = image.GetPixelManipulator();
            pm.LockPixels(new Rectangle(0, 0, Width, Height), BitmapLockMode.Write);
            try
            {
                for (int y = 0; y < Height; y++)
                {
                    int offset = y * rowLength;
                    switch (pixelFormat)
                    {
                        case PixelFormat.Indexed1:
                            Array.Copy(Samples, offset, destRow, 0, destRowLength);
                            break;
                        case PixelFormat.Indexed4:
                            if (bpc == 4)
                            {
                                Array.Copy(Samples, offset, destRow, 0, destRowLength);
                            }
                            else
                            {
                                // Cleared because samples are OR-ed in; an even x goes to the high
                                // nibble, so 2-bit samples 3 and 1 give 0x31.
                                Array.Clear(destRow, 0, destRow.Length);
                                for (int x = 0; x < Width; x++)
                                    destRow[x >> 1] |= (byte)(GetSample(offset, x, bpc) << ((x & 1) == 0 ? 4 : 0));
                            }
                            break;
                        case PixelFormat.Indexed8:
                            Array.Copy(Samples, offset, destRow, 0, destRowLength);
                            break;
                        case PixelFormat.Gray8:
                            for (int x = 0; x < Width; x++)
                            {
                                byte gray = Samples[offset + x];
                                destRow[x] = InvertedDecode ? (byte)(255 - gray) : gray;
                            }
                            break;
                        case PixelFormat.Gray16:
                            for (int x = 0; x < Width; x++)
                            {
                                // Samples are big-endian; the pixel row takes the low byte first.
                                int gray = (Samples[offset + x * 2] << 8) | Samples[offset + x * 2 + 1];
                                if (InvertedDecode)
                                    gray = 65535 - gray;
                                destRow[x * 2] = (byte)gray;
                                destRow[x * 2 + 1] = (byte)(gray >> 8);
                            }
                            break;
                        default:
                            {
                                // 3 bytes per pixel for Bgr24, 4 for Bgra32.
                                int step = destBpp / 8;
                                for (int x = 0, i = 0; x < Width; x++, i += step)
                                {
                                    int r, g, b;
                                    if (ColorSpace == SampleColorSpace.Cmyk)
                                    {
                                        // For 16-bit samples only the high byte is used, so every
                                        // component is 0..255.
                                        int c = GetComponent(offset, x * 4, bpc);
                                        int m = GetComponent(offset, x * 4 + 1, bpc);
                                        int ye = GetComponent(offset, x * 4 + 2, bpc);
                                        int k = GetComponent(offset, x * 4 + 3, bpc);
                                        if (InvertedDecode)
                                        {
                                            c = 255 - c; m = 255 - m; ye = 255 - ye; k = 255 - k;
                                        }
                                        // PDF 32000-1, 10.3.5: red = 1 - min(1, cyan + black) ...
                                        r = 255 - Math.Min(255, c + k);
                                        g = 255 - Math.Min(255, m + k);
                                        b = 255 - Math.Min(255, ye + k);
                                    }
                                    else
                                    {
                                        r = GetComponent(offset, x * 3, bpc);
                                        g = GetComponent(offset, x * 3 + 1, bpc);
                                        b = GetComponent(offset, x * 3 + 2, bpc);
                                        if (InvertedDecode)
                                        {
                                            r = 255 - r; g = 255 - g; b = 255 - b;
                                        }
                                    }
                                    destRow[i] = (byte)b;
                                    destRow[i + 1] = (byte)g;
                                    destRow[i + 2] = (byte)r;
                                    // With four bytes per pixel, a pixel with no alpha sample gets
                                    // 255.
                                    if (step == 4)
                                        destRow[i + 3] = AlphaSamples != null && y * Width + x < AlphaSamples.Length
                                            ? AlphaSamples[y * Width + x] : (byte)255;
                                }
                                break;
                            }
                    }
                    pm.WriteRowData(y, destRow, 0, destRowLength);
                }
            }
            finally
            {
                pm.UnlockPixels();
                image.ClosePixelManipulator(true);
            }
            return image;
        }

        /// <summary>
        /// Returns the sample with the specified index of a row, as is.
        /// </summary>
        int GetSample(int rowOffset, int index, int bpc)
        {
            if (bpc == 8)
                return Samples[rowOffset + index];
            // The high byte of the big-endian 16-bit sample, so the result is 0..255.
            if (bpc == 16)
                return Samples[rowOffset + index * 2];
            // Samples of 1, 2 and 4 bits are packed MSB first: bpc 2, index 5 is bit 10, so byte
            // 1, shifted right by 4 and masked with 3.
            int bit = index * bpc;
            int value = Samples[rowOffset + (bit >> 3)];
            return (value >> (8 - bpc - (bit & 7))) & ((1 << bpc) - 1);
        }

        /// <summary>
        /// Returns the colour component with the specified index of a row, scaled to 0..255.
        /// </summary>
        int GetComponent(int rowOffset, int index, int bpc)
        {
            int value = GetSample(rowOffset, index, bpc);
            // Scales up to 0..255: a 4-bit 10 becomes 10 * 255 / 15 = 170.
            if (bpc < 8)
                value = value * 255 / ((1 << bpc) - 1);
            return value;
        }

        /// <summary>
        /// Determines whether the palette is the gray ramp of the bit depth (black first, or white first when inverted).
        /// </summary>
        static bool IsGrayRamp(int[] palette, int bitsPerPixel, bool inverted)
        {
            int count = 1 << bitsPerPixel;
            // The palette must have exactly 2^bitsPerPixel entries.
            if (palette == null || palette.Length != count)
                return false;
            for (int i = 0; i < count; i++)
            {
                int gray = i * 255 / (count - 1);
                if (inverted)
                    gray = 255 - gray;
                // Alpha bits are ignored in the comparison.
                if ((palette[i] & 0xFFFFFF) != ((gray << 16) | (gray << 8) | gray))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Converts a colour of the Indexed lookup table's base colour space to ARGB.
        /// </summary>
        /// <param name="baseColorSpace">Base colour space of the lookup table.</param>
        /// <param name="lookup">The lookup table (8 bits a component).</param>
        /// <param name="colorCount">Number of colours (hival + 1).</param>
        internal static int[] GetPaletteFromLookup(SampleColorSpace baseColorSpace, byte[] lookup, int colorCount)
        {
            // Components per lookup entry; any base other than RGB or CMYK counts as one.
            int n = baseColorSpace == SampleColorSpace.Rgb ? 3 : baseColorSpace == SampleColorSpace.Cmyk ? 4 : 1;
            int[] colors = new int[colorCount];
            for (int i = 0; i < colorCount; i++)
            {
                int o = i * n;
                int r, g, b;
                // Entries past the end of a short lookup table become opaque black.
                if (o + n > lookup.Length)
                {
                    r = g = b = 0;
                }
                else if (n == 1)
                {
                    r = g = b = lookup[o];
                }
                else if (n == 3)
                {
                    r = lookup[o];
                    g = lookup[o + 1];
                    b = lookup[o + 2];
                }
                else
                {
                    // Same CMYK conversion as ToImage: c = 100, k = 50 gives red 105.
                    int k = lookup[o + 3];
                    r = 255 - Math.Min(255, lookup[o] + k);
                    g = 255 - Math.Min(255, lookup[o + 1] + k);
                    b = 255 - Math.Min(255, lookup[o + 2] + k);
                }
                colors[i] = unchecked((int)0xFF000000) | (r << 16) | (g << 8) | b;
            }
            return colors;
        }

        #endregion
    }
}
