namespace Pdf.Encoding
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using ContentWriters;
    using Vintasoft.Twain.ImageEncoders;
    using Vintasoft.Twain;

    /// <summary>
    /// Stream filters as flags. Undefined marks a filter set not yet worked out; Auto lets the
    /// writer choose by bit depth.
    /// </summary>
    [Flags]
    internal enum ImageFilter2
    {
        None = 0,
        ASCIIHex = 1,
        ASCII85 = 2,
        LZW = 4,
        ZIP = 8,
        RunLength = 16,
        CCITTFax = 32,
        JPEG = 64,
        Crypt = 128,
        Predictor = 256,
        Auto = 512,
        Undefined = 1024
    }

    /// <summary>
    /// Compresses stream data with the zlib (Flate) format.
    /// </summary>
    internal static class FlateDecoder
    {
        internal static byte[] Encode(byte[] data, JpegOptions context)
        {
            using (MemoryStream output = new MemoryStream())
            {
                ZlibStream zlib = new ZlibStream(output, new ZlibSettings());
                zlib.Write(data, 0, data.Length);
                zlib.Finish();
                return output.ToArray();
            }
        }
    }

    /// <summary>
    /// Compresses stream data with the LZW filter of PDF (early change, codes of 9 to 12 bits).
    /// </summary>
    internal static class LzwDecoder
    {
        const int ClearCode = 256;
        const int EndCode = 257;

        internal static byte[] Encode(byte[] data)
        {
            MemoryStream output = new MemoryStream();
            int bitBuffer = 0;
            int bitCount = 0;
            int codeLength = 9;
            Dictionary<int, int> table = new Dictionary<int, int>();
            int nextCode = 258;
            Action<int> put = delegate (int code)
            {
                bitBuffer = (bitBuffer << codeLength) | code;
                bitCount += codeLength;
                while (bitCount >= 8)
                {
                    output.WriteByte((byte)(bitBuffer >> (bitCount - 8)));
                    bitCount -= 8;
                }
                bitBuffer &= (1 << bitCount) - 1;
            };
            put(ClearCode);
            int prefix = -1;
            foreach (byte b in data)
            {
                if (prefix < 0)
                {
                    prefix = b;
                    continue;
                }
                int key = (prefix << 8) | b;
                int code;
                if (table.TryGetValue(key, out code))
                {
                    prefix = code;
                    continue;
                }
                put(prefix);
                prefix = b;
                table[key] = nextCode++;
                if (nextCode == 4094)
                {
                    // The table is full: start again with a clear code.
                    put(ClearCode);
                    table.Clear();
                    nextCode = 258;
                    codeLength = 9;
                }
                else if (nextCode >= (1 << codeLength) && codeLength < 12)
                {
                    // The decoder widens its codes one code early, so the encoder does the same.
                    codeLength++;
                }
            }
            if (prefix >= 0)
            {
                put(prefix);
                nextCode++;
                if (nextCode >= (1 << codeLength) && codeLength < 12)
                {
                    codeLength++;
                }
            }
            put(EndCode);
            if (bitCount > 0)
            {
                output.WriteByte((byte)(bitBuffer << (8 - bitCount)));
            }
            return output.ToArray();
        }
    }

    /// <summary>
    /// Row and colour layout of scanned pixel data (rows padded to 4 bytes, palette of 4 bytes
    /// per entry, RGB order) against PDF image data (rows padded to a byte).
    /// </summary>
    internal static class BitmapHelpers
    {
        /// <summary>
        /// Gets the number of bytes in one unpadded row.
        /// </summary>
        internal static int GetRowLength(int width, int bitsPerPixel)
        {
            return GetPdfStride(width, bitsPerPixel);
        }

        internal static int GetStride(int width, int bitsPerPixel)
        {
            return ((width * bitsPerPixel + 31) / 32) * 4;
        }

        internal static int GetPdfStride(int width, int bitsPerPixel)
        {
            return (width * bitsPerPixel + 7) / 8;
        }

        /// <summary>
        /// A palette is plain gray when it runs from black to white in equal steps; a missing
        /// palette means gray for depths up to 8 bits.
        /// </summary>
        internal static bool IsGrayscalePalette(int bitsPerPixel, byte[] palette)
        {
            if (palette == null)
            {
                return bitsPerPixel <= 8;
            }
            int count = palette.Length / 4;
            if (count < 2 || bitsPerPixel > 8)
            {
                return false;
            }
            for (int i = 0; i < count; i++)
            {
                int level = i * 255 / (count - 1);
                if (palette[i * 4] != level || palette[i * 4 + 1] != level || palette[i * 4 + 2] != level)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Works out how the pixels are written to PDF: 16-bit gray becomes 8-bit gray, 32 and
        /// 48-bit colour become 24-bit RGB, and a palette other than the gray ramp is indexed.
        /// </summary>
        internal static void GetImageInfo(int bitsPerPixel, byte[] palette, out int pdfBitsPerPixel, out int bitsPerComponent, out bool isColor, out bool isIndexed)
        {
            isIndexed = false;
            isColor = false;
            switch (bitsPerPixel)
            {
                case 16:
                    pdfBitsPerPixel = 8;
                    bitsPerComponent = 8;
                    break;
                case 24:
                case 32:
                case 48:
                    pdfBitsPerPixel = 24;
                    bitsPerComponent = 8;
                    isColor = true;
                    break;
                default:
                    pdfBitsPerPixel = bitsPerPixel;
                    bitsPerComponent = bitsPerPixel;
                    if (!IsGrayscalePalette(bitsPerPixel, palette))
                    {
                        isIndexed = true;
                        for (int i = 0; i + 2 < palette.Length; i += 4)
                        {
                            if (palette[i] != palette[i + 1] || palette[i] != palette[i + 2])
                            {
                                isColor = true;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Gets the palette as three bytes (RGB) per entry.
        /// </summary>
        internal static byte[] GetPdfPalette(int bitsPerPixel, byte[] palette)
        {
            int count = Math.Min(palette.Length / 4, 1 << bitsPerPixel);
            byte[] result = new byte[count * 3];
            for (int i = 0; i < count; i++)
            {
                result[i * 3] = palette[i * 4];
                result[i * 3 + 1] = palette[i * 4 + 1];
                result[i * 3 + 2] = palette[i * 4 + 2];
            }
            return result;
        }
    }

    /// <summary>
    /// Encodes pixel data as JPEG for a PDF image stream.
    /// </summary>
    internal static class JpegEncoder
    {
        internal static byte[] Encode(int width, int height, int bitsPerPixel, int dataLength, float resolutionX, float resolutionY, byte[] palette, byte[] imageData, JpegOptions options)
        {
            using (MemoryStream output = new MemoryStream())
            {
                new JpegTiffEncoder(options.Quality(), JpegColorSpace.Auto).Encode(width, height, bitsPerPixel, dataLength, resolutionX, resolutionY, palette, imageData, output);
                return output.ToArray();
            }
        }
    }
}
