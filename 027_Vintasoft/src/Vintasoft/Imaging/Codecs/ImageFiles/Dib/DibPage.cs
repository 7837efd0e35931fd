namespace Vintasoft.Imaging.Codecs.ImageFiles.Dib
{
    using System;
    using System.Drawing;
    using System.IO;
    using System.Runtime.InteropServices;

    using Vintasoft.Imaging;
    using Vintasoft.Imaging.Codecs.Decoders;
    using Vintasoft.Imaging.Utils;

    using ColorConversion;

    /// <summary>
    /// Represents a device-independent bitmap: a bitmap info header followed by the pixel data.
    /// </summary>
    public class DibPage : ImagePage
    {

        #region Fields

        /// <summary>
        /// The bitmap info header.
        /// </summary>
        BitmapInfoHeader infoHeader;

        /// <summary>
        /// The offset of the pixel data in the source.
        /// </summary>
        long imageDataOffset;

        /// <summary>
        /// The size of the pixel data, in bytes.
        /// </summary>
        long imageDataSize;

        /// <summary>
        /// The pixel data of a page that is made from an image and is not saved yet.
        /// </summary>
        byte[] imageData;

        bool useAlphaChannelIn32bppImages;

        #endregion



        #region Constructors

        /// <summary>
        /// Reads the page whose info header starts at the current position of the source and whose
        /// pixel data starts at specified position.
        /// </summary>
        internal DibPage(ImageFileSource source, uint position)
            : base(source, source.Position)
        {
            uint headerSize = source.ReadUInt32();
            infoHeader = new BitmapInfoHeader(source, headerSize, position);
            imageDataOffset = position;
            Parse();
        }

        /// <summary>
        /// Reads the page whose info header starts at the current position of the source; the pixel
        /// data follow the header.
        /// </summary>
        internal DibPage(ImageFileSource source)
            : base(source, source.Position)
        {
            uint headerSize = source.ReadUInt32();
            infoHeader = new BitmapInfoHeader(source, headerSize, 0);
            imageDataOffset = infoHeader.Offset + infoHeader.Length;
            Parse();
        }

        /// <summary>
        /// Creates a page from an image.
        /// </summary>
        internal DibPage(ImageFileSource source, VintasoftImage image, bool useRle)
            : this(source, image, image.Height, useRle)
        {
        }

        /// <summary>
        /// Creates a page from an image; the header stores specified height.
        /// </summary>
        internal DibPage(ImageFileSource source, VintasoftImage image, int height, bool useRle)
            : base(null, -1)
        {
            infoHeader = new BitmapInfoHeader(image, height, useRle);
            imageData = EncodeImageData(image, infoHeader.Compression == ElementType.Rle8);
            imageDataSize = imageData.Length;
            if (infoHeader.Compression == ElementType.Rle8)
                infoHeader.SetImageSize((uint)imageData.Length);
            SetLength(infoHeader.Length + imageDataSize);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the width of the image, in pixels.
        /// </summary>
        public override int Width
        {
            get { return infoHeader.GetWidth(); }
        }

        /// <summary>
        /// Gets the height of the image, in pixels.
        /// </summary>
        public override int Height
        {
            get { return Math.Abs(infoHeader.GetHeight()); }
        }

        /// <summary>
        /// Gets the number of bits per pixel of the decoded image.
        /// </summary>
        public override int BitsPerPixel
        {
            get { return VintasoftBitmap.GetBitsPerPixel(PixelFormat); }
        }

        /// <summary>
        /// Gets the number of bits per pixel stored in the page.
        /// </summary>
        public override int SourceBitsPerPixel
        {
            get { return (int)infoHeader.BitCount; }
        }

        /// <summary>
        /// Gets or sets the resolution of the image.
        /// </summary>
        public override Resolution Resolution
        {
            get { return infoHeader.GetResolution(); }
            set
            {
                OnChanging(EventArgs.Empty);
                infoHeader.SetResolution(value);
                OnChanged(new ImageFileBlockSourceInfoChangedEventArgs());
            }
        }

        /// <summary>
        /// Gets a value indicating whether the page stores the resolution.
        /// </summary>
        public override bool HasResolution
        {
            get { return infoHeader.HasResolution; }
        }

        /// <summary>
        /// Gets the palette of the image, or null if the image has no palette.
        /// </summary>
        public override Palette Palette
        {
            get
            {
                int[] palette = infoHeader.GetPalette();
                if (palette == null || (int)infoHeader.BitCount > 8)
                    return null;
                return new Palette(palette);
            }
        }

        /// <summary>
        /// Gets the pixel format of the decoded image.
        /// </summary>
        public PixelFormat PixelFormat
        {
            get
            {
                switch (infoHeader.BitCount)
                {
                    case BlockSize.Bpp1:
                        return Palette.GetCompatiblePixelFormat(PixelFormat.Indexed1);
                    case BlockSize.Bpp4:
                        return PixelFormat.Indexed4;
                    case BlockSize.Bpp8:
                        return Palette.GetCompatiblePixelFormat(PixelFormat.Indexed8);
                    case BlockSize.Bpp16:
                        if (infoHeader.RequiresMaskConversion)
                            return infoHeader.HasAlphaMask2 ? PixelFormat.Bgra32 : PixelFormat.Bgr24;
                        return infoHeader.RgbFormat == Orientation.RGB555 ? PixelFormat.Bgr555 : PixelFormat.Bgr565;
                    case BlockSize.Bpp24:
                        return PixelFormat.Bgr24;
                    case BlockSize.Bpp32:
                        if (infoHeader.RequiresMaskConversion)
                            return infoHeader.HasAlphaMask2 ? PixelFormat.Bgra32 : PixelFormat.Bgr32;
                        return useAlphaChannelIn32bppImages ? PixelFormat.Bgra32 : PixelFormat.Bgr32;
                    default:
                        throw new Vintasoft.Imaging.Codecs.ImageFiles.Bmp.BmpFileException(SegmentKind.UnsupportedData);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the fourth byte of 32-bit pixels is alpha.
        /// </summary>
        internal bool UseAlphaChannelIn32bppImages
        {
            get { return useAlphaChannelIn32bppImages; }
            set { useAlphaChannelIn32bppImages = value; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the bitmap info header of the page.
        /// </summary>
        internal BitmapInfoHeader GetInfoHeader()
        {
            return infoHeader;
        }

        /// <summary>
        /// Returns the offset of the pixel data in the source.
        /// </summary>
        internal long GetImageDataOffset()
        {
            return imageDataOffset;
        }

        /// <summary>
        /// Returns the size of the pixel data of the image rows, in bytes.
        /// </summary>
        internal long GetImageDataSize()
        {
            if (infoHeader.Compression == ElementType.Rle8 || infoHeader.Compression == ElementType.Rle4)
                return imageDataSize;
            return (long)GetSourceStride() * Height;
        }

        /// <summary>
        /// Decodes the image of the page.
        /// </summary>
        public override VintasoftImage GetImage(DecodingSettings decodingSettings, EventHandler<ProgressEventArgs> progressDelegate)
        {
            int width = Width;
            int height = Height;
            PixelFormat pixelFormat = PixelFormat;
            ElementType compression = infoHeader.Compression;
            if (compression == ElementType.Jpeg || compression == ElementType.Png)
                throw new Vintasoft.Imaging.Codecs.ImageFiles.Bmp.BmpFileException(SegmentKind.UnsupportedData);

            byte[] data = ReadImageData();
            int sourceStride = GetSourceStride();
            if (compression == ElementType.Rle8 || compression == ElementType.Rle4)
            {
                data = DecodeRle(data, compression == ElementType.Rle4, sourceStride);
            }
            else if (data.Length < (long)sourceStride * height)
            {
                throw new Vintasoft.Imaging.Codecs.ImageFiles.Bmp.BmpFileException(SegmentKind.InvalidData);
            }

            VintasoftBitmap bitmap = VintasoftBitmap.Create(width, height, Resolution, pixelFormat, Palette);
            bool bottomUp = infoHeader.GetHeight() > 0;
            bool convertMasks = infoHeader.RequiresMaskConversion && (int)infoHeader.BitCount >= 16;
            int destRowWidth = VintasoftBitmap.GetRowWidthInBytes(pixelFormat, width);
            byte[] destRow = new byte[destRowWidth];
            IntPtr pixels = bitmap.LockPixels();
            try
            {
                for (int y = 0; y < height; y++)
                {
                    int sourceRowIndex = bottomUp ? height - 1 - y : y;
                    int sourceOffset = sourceRowIndex * sourceStride;
                    if (convertMasks)
                        ConvertMaskedRow(data, sourceOffset, destRow, width, pixelFormat);
                    else
                        Array.Copy(data, sourceOffset, destRow, 0, destRowWidth);
                    Marshal.Copy(destRow, 0, new IntPtr(pixels.ToInt64() + (long)y * bitmap.Stride), destRowWidth);
                }
            }
            finally
            {
                bitmap.ReleasePixels();
            }
            return new VintasoftImage(bitmap, true);
        }

        /// <summary>
        /// Decodes the image of the page; the rows are decoded in the order they are stored.
        /// </summary>
        internal VintasoftImage GetInterlacedImage(InterlaceSettings interlaceSettings, EventHandler<ProgressEventArgs> progressDelegate)
        {
            return GetImage(null, progressDelegate);
        }

        /// <summary>
        /// Saves the page (its info header and pixel data) to specified source.
        /// </summary>
        public override void Save(ImageFileSource source, IProgressController progressController)
        {
            long position = source.Position;
            OnSaving(EventArgs.Empty);
            byte[] data = imageData ?? ReadImageData();
            infoHeader.Save(source);
            // a parsed page keeps the distance between its header and its pixel data
            if (imageData == null)
            {
                long dataPosition = position + (imageDataOffset - Offset);
                while (source.Position < dataPosition)
                    source.WriteByte(0);
            }
            long newDataOffset = source.Position;
            source.WriteBytes(data);
            if (source.SwitchToThisSource)
            {
                imageData = null;
                imageDataOffset = newDataOffset;
                OnSaved(new ImageFileBlockSourceInfoChangedEventArgs(source, position));
            }
            else
            {
                OnSaved(new ImageFileBlockSourceInfoChangedEventArgs());
            }
        }

        /// <summary>
        /// Computes the size of the pixel data of a parsed page.
        /// </summary>
        protected override void Parse()
        {
            ElementType compression = infoHeader.Compression;
            uint storedSize = infoHeader.GetImageSize();
            if ((compression == ElementType.Rle8 || compression == ElementType.Rle4 || compression == ElementType.Jpeg || compression == ElementType.Png) && storedSize != 0)
                imageDataSize = storedSize;
            else if (compression == ElementType.Rle8 || compression == ElementType.Rle4)
                imageDataSize = Math.Max(0, Source.Length - imageDataOffset);
            else
                imageDataSize = (long)GetSourceStride() * Height;
            SetLength(imageDataOffset - Offset + imageDataSize);
        }

        /// <summary>
        /// Returns the length of a stored row, in bytes (rows are aligned to 4 bytes).
        /// </summary>
        int GetSourceStride()
        {
            return (int)(((long)Width * (int)infoHeader.BitCount + 31) / 32 * 4);
        }

        /// <summary>
        /// Reads the pixel data of the page from its source.
        /// </summary>
        byte[] ReadImageData()
        {
            if (imageData != null)
                return imageData;
            Source.Position = imageDataOffset;
            long available = Math.Max(0, Math.Min(imageDataSize, Source.Length - imageDataOffset));
            return Source.ReadBytes((int)available);
        }

        /// <summary>
        /// Converts a row of pixels with color masks to Bgr24, Bgr32 or Bgra32.
        /// </summary>
        void ConvertMaskedRow(byte[] data, int offset, byte[] destRow, int width, PixelFormat pixelFormat)
        {
            int bytesPerSourcePixel = (int)infoHeader.BitCount / 8;
            int bytesPerDestPixel = pixelFormat == PixelFormat.Bgr24 ? 3 : 4;
            int redMask = infoHeader.GetRedMask();
            int greenMask = infoHeader.GreenMask2;
            int blueMask = infoHeader.BlueMask2;
            int alphaMask = infoHeader.HasAlphaMask2 ? infoHeader.AlphaMask2 : 0;
            for (int x = 0; x < width; x++)
            {
                int i = offset + x * bytesPerSourcePixel;
                int value = bytesPerSourcePixel == 2
                    ? data[i] | (data[i + 1] << 8)
                    : data[i] | (data[i + 1] << 8) | (data[i + 2] << 16) | (data[i + 3] << 24);
                int d = x * bytesPerDestPixel;
                destRow[d] = ScaleMaskedValue(value, blueMask);
                destRow[d + 1] = ScaleMaskedValue(value, greenMask);
                destRow[d + 2] = ScaleMaskedValue(value, redMask);
                if (bytesPerDestPixel == 4)
                    destRow[d + 3] = alphaMask != 0 ? ScaleMaskedValue(value, alphaMask) : (byte)255;
            }
        }

        /// <summary>
        /// Returns the value of a channel selected by a mask, scaled to 8 bits.
        /// </summary>
        static byte ScaleMaskedValue(int value, int mask)
        {
            if (mask == 0)
                return 0;
            uint m = (uint)mask;
            int shift = 0;
            while ((m & 1) == 0)
            {
                m >>= 1;
                shift++;
            }
            uint channel = ((uint)value >> shift) & m;
            return (byte)(channel * 255 / m);
        }

        /// <summary>
        /// Decodes RLE4 or RLE8 pixel data to rows of the stored (not compressed) layout.
        /// </summary>
        byte[] DecodeRle(byte[] data, bool isRle4, int stride)
        {
            int height = Height;
            byte[] result = new byte[(long)stride * height];
            int x = 0;
            int y = 0;
            int i = 0;
            while (i + 1 < data.Length && y < height)
            {
                int count = data[i++];
                int value = data[i++];
                if (count > 0)
                {
                    // encoded run: count pixels of the value
                    for (int k = 0; k < count; k++, x++)
                        SetRlePixel(result, stride, x, y, isRle4 ? ((k & 1) == 0 ? value >> 4 : value & 15) : value, isRle4);
                }
                else if (value == 0)
                {
                    // end of line
                    x = 0;
                    y++;
                }
                else if (value == 1)
                {
                    // end of bitmap
                    break;
                }
                else if (value == 2)
                {
                    // delta
                    if (i + 1 >= data.Length)
                        break;
                    x += data[i++];
                    y += data[i++];
                }
                else
                {
                    // absolute run: value pixels follow, padded to a word
                    int byteCount = isRle4 ? (value + 1) / 2 : value;
                    if (i + byteCount > data.Length)
                        throw new Vintasoft.Imaging.Codecs.ImageFiles.Bmp.BmpFileException(SegmentKind.InvalidData);
                    for (int k = 0; k < value; k++, x++)
                    {
                        int pixel = isRle4 ? ((k & 1) == 0 ? data[i + k / 2] >> 4 : data[i + k / 2] & 15) : data[i + k];
                        SetRlePixel(result, stride, x, y, pixel, isRle4);
                    }
                    i += byteCount + (byteCount & 1);
                }
            }
            return result;
        }

        /// <summary>
        /// Sets a pixel of a decoded RLE row; pixels outside the image are dropped.
        /// </summary>
        void SetRlePixel(byte[] rows, int stride, int x, int y, int value, bool isRle4)
        {
            if (x >= Width || y >= Height)
                return;
            if (isRle4)
            {
                int index = y * stride + x / 2;
                if ((x & 1) == 0)
                    rows[index] = (byte)((rows[index] & 0x0F) | (value << 4));
                else
                    rows[index] = (byte)((rows[index] & 0xF0) | value);
            }
            else
            {
                rows[y * stride + x] = (byte)value;
            }
        }

        /// <summary>
        /// Encodes the pixels of an image to the stored layout (rows bottom-up, aligned to 4 bytes),
        /// RLE8-compressed if specified.
        /// </summary>
        byte[] EncodeImageData(VintasoftImage image, bool useRle8)
        {
            int width = image.Width;
            int height = image.Height;
            int stride = GetSourceStride();
            int rowWidth = VintasoftBitmap.GetRowWidthInBytes(image.PixelFormat, width);
            byte[] row = new byte[Math.Max(stride, rowWidth)];
            MemoryStream result = new MemoryStream();

            PixelManipulator manipulator = image.GetPixelManipulator();
            manipulator.LockBitmapPixels(new Rectangle(0, 0, width, height), BitmapLockMode.Read, image.PixelFormat);
            try
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    Array.Clear(row, 0, row.Length);
                    manipulator.ReadRowData(y, row, 0, rowWidth);
                    if (useRle8)
                        EncodeRle8Row(row, width, result);
                    else
                        result.Write(row, 0, stride);
                }
            }
            finally
            {
                manipulator.UnlockPixels();
                image.ClosePixelManipulator(false);
            }
            if (useRle8)
            {
                // end of bitmap
                result.WriteByte(0);
                result.WriteByte(1);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Writes a row of 8-bit pixels as RLE8 runs followed by the end of line.
        /// </summary>
        static void EncodeRle8Row(byte[] row, int width, Stream stream)
        {
            int x = 0;
            while (x < width)
            {
                int count = 1;
                while (x + count < width && count < 255 && row[x + count] == row[x])
                    count++;
                stream.WriteByte((byte)count);
                stream.WriteByte(row[x]);
                x += count;
            }
            // end of line
            stream.WriteByte(0);
            stream.WriteByte(0);
        }

        #endregion

    }
}
