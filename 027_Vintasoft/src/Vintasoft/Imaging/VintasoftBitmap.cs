using System;
using System.Runtime.InteropServices;

using ColorConversion;
using Vintasoft.Imaging.ImageColors;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// Represents a raster bitmap held in memory: size, stride, pixel format, palette,
    /// resolution and the pixel data.
    /// </summary>
    public class VintasoftBitmap : IDisposable
    {

        #region Fields

        int _width;

        int _height;

        int _stride;

        Resolution _resolution;

        PixelFormat _pixelFormat;

        Palette _palette;

        /// <summary>
        /// The pixel memory of this bitmap; allocated on the first lock.
        /// </summary>
        IntPtr _pixels = IntPtr.Zero;

        bool _isDisposed;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VintasoftBitmap"/> class.
        /// </summary>
        /// <param name="width">The width of a bitmap.</param>
        /// <param name="height">The height of a bitmap.</param>
        /// <param name="stride">The stride of a bitmap; 0 to compute it from width and pixel format.</param>
        /// <param name="resolution">The resolution of a bitmap.</param>
        /// <param name="pixelFormat">The pixel format of a bitmap.</param>
        /// <param name="palette">The palette of a bitmap.</param>
        /// <param name="isNew"><b>True</b> if the bitmap is created empty; <b>false</b> if a derived bitmap takes its pixels from another source.</param>
        internal VintasoftBitmap(int width, int height, int stride, Resolution resolution, PixelFormat pixelFormat, Palette palette, bool isNew)
        {
            if (width <= 0)
                throw new ArgumentOutOfRangeException("width");
            if (height <= 0)
                throw new ArgumentOutOfRangeException("height");
            _width = width;
            _height = height;
            _stride = stride != 0 ? stride : GetStride(pixelFormat, width);
            _resolution = resolution;
            _pixelFormat = pixelFormat;
            if (palette == null)
                palette = new Palette(pixelFormat);
            _palette = palette;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the width of the bitmap, in pixels.
        /// </summary>
        public int Width
        {
            get { return _width; }
        }

        /// <summary>
        /// Gets the height of the bitmap, in pixels.
        /// </summary>
        public int Height
        {
            get { return _height; }
        }

        /// <summary>
        /// Gets the stride (length of one row in memory, in bytes) of the bitmap.
        /// </summary>
        public int Stride
        {
            get { return _stride; }
            internal set { _stride = value; }
        }

        /// <summary>
        /// Gets or sets the resolution of the bitmap.
        /// </summary>
        public Resolution Resolution
        {
            get { return _resolution; }
            set { _resolution = value; }
        }

        /// <summary>
        /// Gets the pixel format of the bitmap.
        /// </summary>
        public PixelFormat PixelFormat
        {
            get { return _pixelFormat; }
        }

        /// <summary>
        /// Gets or sets the palette of the bitmap.
        /// </summary>
        public Palette Palette
        {
            get { return _palette; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                _palette = value;
            }
        }

        /// <summary>
        /// Gets the number of bits per pixel.
        /// </summary>
        public int BitsPerPixel
        {
            get { return GetBitsPerPixel(_pixelFormat); }
        }

        /// <summary>
        /// Gets the channels format of the bitmap.
        /// </summary>
        public BitmapChannelsFormat ChannelsFormat
        {
            get { return BitmapChannelsFormat.FromPixelFormat(_pixelFormat); }
        }

        /// <summary>
        /// Gets a value indicating whether the bitmap is disposed.
        /// </summary>
        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        /// <summary>
        /// Gets a value indicating whether the bitmap has pixel data.
        /// </summary>
        public virtual bool HasPixelData
        {
            get { return _pixels != IntPtr.Zero; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Creates an empty bitmap.
        /// </summary>
        public static VintasoftBitmap Create(int width, int height, Resolution resolution, PixelFormat pixelFormat, Palette palette)
        {
            return new VintasoftBitmap(width, height, 0, resolution, pixelFormat, palette, true);
        }

        /// <summary>
        /// Creates an empty bitmap with the screen resolution and the default palette.
        /// </summary>
        public static VintasoftBitmap Create(int width, int height, PixelFormat pixelFormat)
        {
            return Create(width, height, Resolution.ScreenResolution, pixelFormat, null);
        }

        /// <summary>
        /// Returns the number of bits per pixel of specified pixel format.
        /// </summary>
        public static int GetBitsPerPixel(PixelFormat pixelFormat)
        {
            switch (pixelFormat)
            {
                case PixelFormat.BlackWhite:
                case PixelFormat.Indexed1:
                    return 1;
                case PixelFormat.Indexed4:
                    return 4;
                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                    return 8;
                case PixelFormat.Gray16:
                case PixelFormat.Bgr555:
                case PixelFormat.Bgr565:
                    return 16;
                case PixelFormat.Bgr24:
                    return 24;
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                    return 32;
                case PixelFormat.Bgr48:
                    return 48;
                case PixelFormat.Bgra64:
                    return 64;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Returns the pixel format that has specified number of bits per pixel.
        /// </summary>
        public static PixelFormat GetPixelFormat(int bitsPerPixel)
        {
            switch (bitsPerPixel)
            {
                case 1:
                    return PixelFormat.BlackWhite;
                case 4:
                    return PixelFormat.Indexed4;
                case 8:
                    return PixelFormat.Indexed8;
                case 16:
                    return PixelFormat.Gray16;
                case 24:
                    return PixelFormat.Bgr24;
                case 32:
                    return PixelFormat.Bgra32;
                case 48:
                    return PixelFormat.Bgr48;
                case 64:
                    return PixelFormat.Bgra64;
                default:
                    return PixelFormat.Undefined;
            }
        }

        /// <summary>
        /// Returns the number of bytes the pixels of one row take.
        /// </summary>
        public static int GetRowWidthInBytes(PixelFormat pixelFormat, int width)
        {
            return (int)(((long)width * GetBitsPerPixel(pixelFormat) + 7) / 8);
        }

        /// <summary>
        /// Returns the stride (row length aligned to 4 bytes) of a bitmap row.
        /// </summary>
        public static int GetStride(PixelFormat pixelFormat, int width)
        {
            return GetStride(GetBitsPerPixel(pixelFormat), width);
        }

        /// <summary>
        /// Returns the stride (row length aligned to 4 bytes) of a bitmap row.
        /// </summary>
        internal static int GetStride(int bitsPerPixel, int width)
        {
            return (int)((((long)width * bitsPerPixel + 31) / 32) * 4);
        }

        /// <summary>
        /// Returns the palette of the bitmap.
        /// </summary>
        internal Palette GetPalette()
        {
            return _palette;
        }

        /// <summary>
        /// Returns the resolution of the bitmap.
        /// </summary>
        internal Resolution GetResolution()
        {
            return _resolution;
        }

        /// <summary>
        /// Locks the pixels of the bitmap and returns the pointer to the first row.
        /// </summary>
        internal virtual IntPtr LockPixels()
        {
            if (_isDisposed)
                throw new ObjectDisposedException(GetType().Name);
            lock (this)
            {
                if (_pixels == IntPtr.Zero)
                {
                    long size = (long)Math.Abs(_stride) * _height;
                    _pixels = Marshal.AllocHGlobal(new IntPtr(size));
                    // a new bitmap starts with zero pixels
                    byte[] zeros = new byte[Math.Abs(_stride)];
                    for (int y = 0; y < _height; y++)
                        Marshal.Copy(zeros, 0, new IntPtr(_pixels.ToInt64() + (long)y * Math.Abs(_stride)), zeros.Length);
                }
                return _pixels;
            }
        }

        /// <summary>
        /// Releases the pixels locked by <see cref="LockPixels"/>.
        /// </summary>
        internal virtual void ReleasePixels()
        {
        }

        /// <summary>
        /// Locks a rectangle of the bitmap.
        /// </summary>
        internal BitmapLockData LockBits(int x, int y, int width, int height, BitmapLockMode lockMode, PixelFormat pixelFormat)
        {
            if (x < 0 || y < 0 || width <= 0 || height <= 0 || x + width > _width || y + height > _height)
                throw new ArgumentOutOfRangeException();
            // a lock in another format with the same pixel size (Bgr32 as Bgra32, Gray8 as Indexed8) reads the same bytes
            if (pixelFormat != _pixelFormat && GetBitsPerPixel(pixelFormat) != BitsPerPixel)
                return LockConvertedBits(x, y, width, height, lockMode, pixelFormat);
            IntPtr scan0 = LockPixels();
            int bitsPerPixel = BitsPerPixel;
            long rowOffset = (long)x * bitsPerPixel / 8;
            IntPtr pointer = new IntPtr(scan0.ToInt64() + (long)y * _stride + rowOffset);
            int rowWidthInBytes = (int)(((long)(x + width) * bitsPerPixel + 7) / 8 - rowOffset);
            return new BitmapLockData(this, x, y, width, _stride, rowWidthInBytes, Math.Abs(_stride), pointer, height, lockMode);
        }

        /// <summary>
        /// Unlocks a rectangle locked by <see cref="LockBits"/>.
        /// </summary>
        internal void UnlockBits(BitmapLockData lockData)
        {
            ConvertedLockData converted = lockData as ConvertedLockData;
            if (converted != null)
            {
                // a writable lock gives its pixels back in the format of the bitmap
                if ((converted.GetLockMode() & BitmapLockMode.Write) != 0)
                    ConvertRows(converted.Buffer, converted.GetStride(), converted.LockPixelFormat,
                        converted.BitmapPointer, _stride, _pixelFormat, converted.Width, converted.GetHeight());
                Marshal.FreeHGlobal(converted.Buffer);
            }
            ReleasePixels();
        }

        /// <summary>
        /// Locks a rectangle of the bitmap in a format of another pixel size: the pixels are converted
        /// into a temporary buffer (8 or 16 bits per channel, alpha added or dropped, gray or color).
        /// </summary>
        BitmapLockData LockConvertedBits(int x, int y, int width, int height, BitmapLockMode lockMode, PixelFormat pixelFormat)
        {
            if (GetChannelCount(pixelFormat) == 0 || GetChannelCount(_pixelFormat) == 0)
                throw new NotSupportedException(pixelFormat.ToString());
            IntPtr scan0 = LockPixels();
            IntPtr pointer = new IntPtr(scan0.ToInt64() + (long)y * _stride + (long)x * BitsPerPixel / 8);
            int stride = GetStride(pixelFormat, width);
            IntPtr buffer = Marshal.AllocHGlobal(new IntPtr((long)stride * height));
            ConvertRows(pointer, _stride, _pixelFormat, buffer, stride, pixelFormat, width, height);
            return new ConvertedLockData(this, x, y, width, stride, GetRowWidthInBytes(pixelFormat, width), buffer, height, lockMode, pixelFormat, pointer);
        }

        /// <summary>
        /// Returns the number of channels of a format of 8 or 16 bits per channel; 0 for other formats.
        /// </summary>
        static int GetChannelCount(PixelFormat pixelFormat)
        {
            switch (pixelFormat)
            {
                case PixelFormat.Gray8:
                case PixelFormat.Gray16:
                    return 1;
                case PixelFormat.Bgr24:
                case PixelFormat.Bgr48:
                    return 3;
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                case PixelFormat.Bgra64:
                    return 4;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Converts rows of pixels from one format of 8 or 16 bits per channel to another.
        /// </summary>
        static unsafe void ConvertRows(IntPtr source, int sourceStride, PixelFormat sourceFormat,
            IntPtr dest, int destStride, PixelFormat destFormat, int width, int height)
        {
            int sourceChannels = GetChannelCount(sourceFormat);
            int destChannels = GetChannelCount(destFormat);
            bool source16 = GetBitsPerPixel(sourceFormat) / sourceChannels == 16;
            bool dest16 = GetBitsPerPixel(destFormat) / destChannels == 16;
            int[] values = new int[4];
            for (int row = 0; row < height; row++)
            {
                byte* sourceRow = (byte*)source.ToPointer() + (long)row * sourceStride;
                byte* destRow = (byte*)dest.ToPointer() + (long)row * destStride;
                for (int i = 0; i < width; i++)
                {
                    // values in B, G, R, A order, 16 bits each
                    for (int c = 0; c < sourceChannels; c++)
                    {
                        int index = i * sourceChannels + c;
                        values[c] = source16 ? ((ushort*)sourceRow)[index] : ColorBase.LinearConvert8BitTo16Bit(sourceRow[index]);
                    }
                    if (sourceChannels == 1)
                        values[1] = values[2] = values[0];
                    if (sourceChannels != 4)
                        values[3] = 0xFFFF;
                    if (destChannels == 1)
                        values[0] = (int)((19595L * values[2] + 38470L * values[1] + 7471L * values[0]) >> 16);
                    for (int c = 0; c < destChannels; c++)
                    {
                        int index = i * destChannels + c;
                        if (dest16)
                            ((ushort*)destRow)[index] = (ushort)values[c];
                        else
                            destRow[index] = ColorBase.LinearConvert16BitTo8Bit(values[c]);
                    }
                }
            }
        }

        /// <summary>
        /// Releases all resources used by this bitmap.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the resources used by this bitmap.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;
            _isDisposed = true;
            if (_pixels != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_pixels);
                _pixels = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Frees the pixel memory.
        /// </summary>
        ~VintasoftBitmap()
        {
            Dispose(false);
        }

        #endregion



        /// <summary>
        /// The data of a lock in another pixel size: the temporary buffer and the locked pixels of the bitmap.
        /// </summary>
        class ConvertedLockData : BitmapLockData
        {
            internal ConvertedLockData(VintasoftBitmap image, int x, int y, int width, int stride, int rowWidthInBytes,
                IntPtr buffer, int height, BitmapLockMode lockMode, PixelFormat lockPixelFormat, IntPtr bitmapPointer)
                : base(image, x, y, width, stride, rowWidthInBytes, stride, buffer, height, lockMode)
            {
                Width = width;
                Buffer = buffer;
                LockPixelFormat = lockPixelFormat;
                BitmapPointer = bitmapPointer;
            }

            internal int Width { get; private set; }

            internal IntPtr Buffer { get; private set; }

            internal PixelFormat LockPixelFormat { get; private set; }

            internal IntPtr BitmapPointer { get; private set; }
        }

    }
}
