using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Runtime.InteropServices;
using BitMiracle.LibJpeg;
using Pdf.Encoding;
using Vintasoft.Twain;
using Vintasoft.Twain.ImageEncoders;

namespace ContentWriters
{
    /// <summary>
    /// Whether the TIFF stream owns (and closes) its stream.
    /// </summary>
    internal enum StreamOwnership
    {
        File,
        Stream
    }

    /// <summary>
    /// TIFF tag numbers (TIFF 6.0).
    /// </summary>
    internal enum TiffTag : ushort
    {
        NewSubfile = 254,
        ImageWidth = 256,
        ImageLength = 257,
        BitsPerSample = 258,
        Compression = 259,
        PhotometricInterpretation = 262,
        StripOffsets = 273,
        Orientation = 274,
        SamplesPerPixel = 277,
        RowsPerStrip = 278,
        StripByteCounts = 279,
        XResolution = 282,
        YResolution = 283,
        PlanarConfiguration = 284,
        ResolutionUnit = 296,
        Software = 305,
        ColorMap = 320
    }

    /// <summary>
    /// TIFF field types (TIFF 6.0).
    /// </summary>
    internal enum TiffFieldType : ushort
    {
        Byte = 1,
        Ascii = 2,
        Short = 3,
        Long = 4,
        Rational = 5
    }

    /// <summary>
    /// Settings of a zlib stream.
    /// </summary>
    internal class ZlibSettings
    {
        /// <summary>
        /// Only the deflate level is set here. The header bytes written by ZlibStream stay the same
        /// whatever the level.
        /// </summary>
        internal CompressionLevel Level = CompressionLevel.Optimal;
    }

    /// <summary>
    /// Writes a zlib stream (RFC 1950): a two-byte header, deflate data and the Adler-32 of the input.
    /// </summary>
    internal class ZlibStream : Stream
    {
        Stream output;
        DeflateStream deflate;
        uint adlerA = 1;
        uint adlerB;

        internal ZlibStream(Stream output, ZlibSettings settings)
        {
            this.output = output;
            // A zlib header read as a 16-bit big-endian number must be a multiple of 31: 0x789C =
            // 30876 = 31 * 996.
            output.WriteByte(0x78);
            output.WriteByte(0x9C);
            // leaveOpen is true, so closing the deflate stream ends the compressed data without
            // closing output, and the trailer can still be written after it.
            deflate = new DeflateStream(output, settings.Level, true);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++)
            {
                // 65521 is the Adler-32 modulus. Reducing after every byte keeps both sums below
                // it, so they never overflow.
                adlerA = (adlerA + buffer[i]) % 65521;
                adlerB = (adlerB + adlerA) % 65521;
            }
            deflate.Write(buffer, offset, count);
        }

        /// <summary>
        /// Ends the deflate data and writes the Adler-32 trailer; the output stays open.
        /// </summary>
        internal void Finish()
        {
            // The null check makes a second call, including the one from Close, do nothing, so the
            // trailer is written once.
            if (deflate != null)
            {
                // The deflate stream must be closed first so its final block comes before the
                // trailer.
                deflate.Close();
                deflate = null;
                // B goes in the high 16 bits and A in the low 16 bits, written big-endian. Empty
                // input gives 0x00000001.
                uint adler = (adlerB << 16) | adlerA;
                output.WriteByte((byte)(adler >> 24));
                output.WriteByte((byte)(adler >> 16));
                output.WriteByte((byte)(adler >> 8));
                output.WriteByte((byte)adler);
            }
        }

        public override void Close()
        {
            Finish();
            base.Close();
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override void Flush() { }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }

    /// <summary>
    /// Encodes raw rows (top-down, RGB order for 24/32-bit, palette indices for 8-bit) as JPEG
    /// through the JPEG codec of System.Drawing.
    /// </summary>
    internal class JpegTiffEncoder
    {
        int quality;
        JpegColorSpace colorSpace;

        internal JpegTiffEncoder(int quality, JpegColorSpace colorSpace)
        {
            this.quality = quality;
            this.colorSpace = colorSpace;
        }

        internal void Encode(int width, int height, int bitsPerPixel, int dataLength, float xResolution, float yResolution, byte[] palette, byte[] data, Stream output)
        {
            int bytesPerPixel = bitsPerPixel / 8;
            if (bitsPerPixel != 8 && bitsPerPixel != 24 && bitsPerPixel != 32)
                throw new ImageEncodingException("JPEG needs 8, 24 or 32 bits per pixel.");
            // Input rows are padded to 4 bytes: a width of 101 at 24 bits gives 303 bytes, padded
            // to 304.
            int stride = ((width * bitsPerPixel + 31) / 32) * 4;
            if (bytesPerPixel == 1 && BitmapHelpers.IsGrayscalePalette(bitsPerPixel, palette))
            {
                // A gray page is written with one component, as the TIFF and PDF writers announce it
                // (the JPEG codec of System.Drawing always writes three).
                SampleRow[] rows = new SampleRow[height];
                for (int y = 0; y < height; y++)
                {
                    byte[] gray = new byte[width];
                    for (int x = 0; x < width; x++)
                        gray[x] = palette == null ? data[y * stride + x] : palette[data[y * stride + x] * 4];
                    rows[y] = new SampleRow(gray, width, 8, 1);
                }
                CompressionParameters parameters = new CompressionParameters();
                parameters.Quality = quality;
                new JpegImage(rows, Colorspace.Grayscale).WriteJpeg(output, parameters);
                return;
            }
            using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format24bppRgb))
            {
                // The resolution is set only when both values are positive; otherwise the bitmap
                // keeps its default.
                if (xResolution > 0 && yResolution > 0)
                    bitmap.SetResolution(xResolution, yResolution);
                BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                byte[] row = new byte[bits.Stride];
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        int offset = y * stride + x * bytesPerPixel;
                        byte r, g, b;
                        if (bytesPerPixel == 1)
                        {
                            int index = data[offset];
                            if (palette != null && palette.Length >= index * 4 + 3)
                            {
                                r = palette[index * 4]; g = palette[index * 4 + 1]; b = palette[index * 4 + 2];
                            }
                            else
                            {
                                r = g = b = (byte)index;
                            }
                        }
                        else
                        {
                            r = data[offset]; g = data[offset + 1]; b = data[offset + 2];
                        }
                        // Format24bppRgb stores pixels in memory as blue, green, red, so the
                        // channels are swapped here.
                        row[x * 3] = b;
                        row[x * 3 + 1] = g;
                        row[x * 3 + 2] = r;
                    }
                    // Each whole row, padding included, is copied to its own address, because the
                    // bitmap stride may differ from the input stride.
                    Marshal.Copy(row, 0, new IntPtr(bits.Scan0.ToInt64() + (long)y * bits.Stride), bits.Stride);
                }
                bitmap.UnlockBits(bits);

                ImageCodecInfo jpegCodec = null;
                // Finds the JPEG encoder among the installed codecs; the last match wins.
                foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
                {
                    if (codec.FormatID == ImageFormat.Jpeg.Guid)
                        jpegCodec = codec;
                }
                EncoderParameters parameters = new EncoderParameters(1);
                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
                bitmap.Save(output, jpegCodec, parameters);
            }
        }
    }
}
