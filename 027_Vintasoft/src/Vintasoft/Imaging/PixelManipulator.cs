/*
 * Gives direct, pointer-based access to the pixels of an image by acquiring a rendered bitmap from
 * it, locking a rectangle of that bitmap and reading or writing raw memory through Marshal. The
 * constructor acquires the bitmap, then a LockPixels or LockPixelsForSerialAccess call caches
 * scan0, stride and row width, and every row, column and pixel accessor computes addresses as
 * scan0 + row * stride plus a byte offset. Serial access keeps a moving position and an end
 * address so rows can be streamed forwards or backwards through one shared buffer. UnlockPixels
 * must follow each lock, and Close or Dispose hands the bitmap back to the image.
 */
using Vintasoft.Twain;
namespace Vintasoft.Imaging
{
    [System.ComponentModel.LicenseProviderAttribute(typeof(VintasoftLicenseProvider))]
    public sealed class PixelManipulator : System.IDisposable
    {
        /// <summary>
        /// Adding this value to a color whose red, green and blue occupy only the low 24 bits sets
        /// the alpha byte to 255 without any carry, so + behaves like | here. Example: gray 0x80
        /// gives 0xFF808080.
        /// </summary>
        private const int OpaqueAlphaMask = unchecked((int)0xFF000000);

        /// <summary>
        /// Non-null only between a successful lock and UnlockPixels; UnlockPixels uses null as its
        /// "nothing locked" test.
        /// </summary>
        private ColorConversion.BitmapLockData lockData;
        private bool isDisposed;
        /// <summary>
        /// Private clone of the image's rendering settings; the same instance is passed to
        /// AcquireBitmap and later to ReleaseBitmap.
        /// </summary>
        private Vintasoft.Imaging.Codecs.Decoders.RenderingSettings renderingSettings;
        /// <summary>
        /// Address of the row the next serial read or write touches; it moves by serialStep after
        /// each *AndMoveToNext call.
        /// </summary>
        private long serialPosition;
        /// <summary>
        /// Boundary address for serial access; whether the position must stay below it or at or
        /// above it depends on the sign of serialStep.
        /// </summary>
        private long serialEnd;
        private long scan0;
        /// <summary>
        /// Signed byte distance between consecutive serial rows: stride going forward, -stride in
        /// reverse mode.
        /// </summary>
        private int serialStep;
        /// <summary>
        /// Bytes moved per serial row, the smaller of strideLength and the serial buffer length.
        /// </summary>
        private int serialCopyLength;
        private VintasoftImage image;
        /// <summary>
        /// Signed distance in bytes between rows; a negative value means rows go upward in memory
        /// from scan0.
        /// </summary>
        private int stride;
        private int strideLength;
        private byte[] serialBuffer;
        /// <summary>
        /// Bytes that actually hold pixel data in one locked row, which can be less than the stride
        /// when rows are padded.
        /// </summary>
        private int rowWidthInBytes;
        private System.Drawing.Rectangle lockRectangle;
        private VintasoftBitmap bitmap;
        private int imageWidth;
        private int imageHeight;
        /// <summary>
        /// Stored and returned only through GetLockOffset and SetLockOffset; no address computation
        /// here reads it.
        /// </summary>
        private int lockOffset;

        /// <summary>
        /// Same steps as the one-argument constructor, except that width and height are taken from
        /// the image rather than from the acquired bitmap. The lock on the image keeps cloning,
        /// preparing and acquiring as one step with respect to other code locking the same image.
        /// </summary>
        internal PixelManipulator(VintasoftImage image, bool reserved)
        {
            if (image == null)
                throw new System.ArgumentNullException(ColorConversion.StringTable.ImageParamName());
            lock (image)
            {
                this.image = image;
                renderingSettings = image.RenderingSettings.CreateClone();
                image.PrepareRenderingSettings(renderingSettings);
                // A null result from AcquireBitmap is reported with the image parameter name, as
                // if the image itself were null.
                bitmap = image.AcquireBitmap(renderingSettings);
                if (bitmap == null)
                    throw new System.ArgumentNullException(ColorConversion.StringTable.ImageParamName());
                imageWidth = image.Width;
                imageHeight = image.Height;
            }
        }

        /// <summary>
        /// Clones and prepares the image's rendering settings, acquires a bitmap rendered with
        /// them, and records the bitmap's own size. The acquired bitmap stays held until Close
        /// releases it.
        /// </summary>
        internal PixelManipulator(VintasoftImage image)
        {
            if (image == null)
                throw new System.ArgumentNullException(ColorConversion.StringTable.ImageParamName());
            lock (image)
            {
                this.image = image;
                renderingSettings = image.RenderingSettings.CreateClone();
                image.PrepareRenderingSettings(renderingSettings);
                bitmap = image.AcquireBitmap(renderingSettings);
                if (bitmap == null)
                    throw new System.ArgumentNullException(ColorConversion.StringTable.ImageParamName());
                imageWidth = bitmap.Width;
                imageHeight = bitmap.Height;
            }
        }

        /// <summary>
        /// On the finalizer path Dispose(false) only sets the disposed flag; it does not call
        /// Close, so no unlock or bitmap release happens here.
        /// </summary>
        ~PixelManipulator()
        {
            Dispose(false);
        }

        public VintasoftImage Image => image;

        public int Stride => stride;

        public int StrideLength => strideLength;

        /// <summary>
        /// The buffer that serial reads fill and serial writes drain. Setting it also recomputes
        /// serialCopyLength, so a buffer shorter than the stride copies only its own length.
        /// Example: stride 32 and a 30-byte buffer copy 30 bytes per row. A buffer shorter than
        /// rowWidthInBytes is rejected.
        /// </summary>
        public byte[] SerialBuffer
        {
            get
            {
                return serialBuffer;
            }
            set
            {
                if (value == null)
                    throw new System.ArgumentNullException();
                if (value.Length < rowWidthInBytes)
                    throw new System.ArgumentOutOfRangeException();
                serialBuffer = value;
                serialCopyLength = System.Math.Min(strideLength, serialBuffer.Length);
            }
        }

        /// <summary>
        /// True once the position has left the serial range. For a forward positive stride that is
        /// position &gt;= end; for a negative step the test flips to position &lt; end, matching
        /// the loop conditions of TryReadRowAndMoveToNext.
        /// </summary>
        public bool EndOfSerialData
        {
            get
            {
                if (serialStep <= 0)
                    return serialPosition < serialEnd;
                return serialPosition >= serialEnd;
            }
        }

        /// <summary>
        /// Read from lockData on each call, so it fails when no lock is held, unlike the cached
        /// scan0 field.
        /// </summary>
        public System.IntPtr Scan0 => lockData.GetScan0();

        public int RowWidthInBytes => rowWidthInBytes;

        internal System.Drawing.Rectangle GetLockRectangle()
        {
            return lockRectangle;
        }

        internal PixelFormat GetLockPixelFormat()
        {
            return lockData.GetPixelFormat();
        }

        internal VintasoftBitmap GetBitmap()
        {
            return bitmap;
        }

        internal int GetImageWidth()
        {
            return imageWidth;
        }

        internal int GetImageHeight()
        {
            return imageHeight;
        }

        internal int GetLockOffset()
        {
            return lockOffset;
        }

        internal void SetLockOffset(int offset)
        {
            lockOffset = offset;
        }

        /// <summary>
        /// Locks the rectangle in the image's own pixel format; the serial position is reset to
        /// scan0 but no serial range or buffer is set up.
        /// </summary>
        public void LockPixels(System.Drawing.Rectangle rect, BitmapLockMode lockMode)
        {
            LockBitmapPixels(rect, lockMode, image.PixelFormat);
        }

        /// <summary>
        /// Serial lock in the image's pixel format, with a buffer allocated by the three-argument
        /// overload that takes a format.
        /// </summary>
        public void LockPixelsForSerialAccess(System.Drawing.Rectangle rect, BitmapLockMode lockMode)
        {
            LockPixelsForSerialAccess(rect, lockMode, image.PixelFormat);
        }

        /// <summary>
        /// Locks the rectangle, then sets serialStep and serialEnd so the *AndMoveToNext and Try*
        /// methods walk exactly the locked rows in the requested direction. A supplied buffer goes
        /// through the SerialBuffer setter and its length check; with a null buffer, serialBuffer
        /// keeps whatever it held before.
        /// </summary>
        public void LockPixelsForSerialAccess(System.Drawing.Rectangle rect, BitmapLockMode lockMode, PixelFormat pixelFormat, byte[] serialBuffer, bool reverseReadWrite)
        {
            LockBitmapPixels(rect, lockMode, pixelFormat);
            if (reverseReadWrite)
            {
                // Reverse mode starts at the last row and steps back by one stride per row. For a
                // positive stride it stops once the position drops below scan0. Example: stride 100, height 3 gives a
                // start of scan0+200, then scan0+100, then scan0.
                serialPosition += stride * (lockData.GetHeight() - 1);
                serialStep = -stride;
                serialEnd = stride > 0 ? scan0 : scan0 - stride;
            }
            else
            {
                // With a positive stride the end is one row past the last row and the test is
                // position < end. Example: stride 100, height 3 gives end scan0+300, visiting
                // scan0, +100 and +200.
                serialStep = stride;
                if (stride > 0)
                    serialEnd = scan0 + stride * rect.Height;
                else
                    serialEnd = scan0 + stride * (rect.Height - 1);
            }
            if (serialBuffer != null)
                SerialBuffer = serialBuffer;
        }

        /// <summary>
        /// Performs a forward serial lock and allocates a new serial buffer. When the rectangle
        /// spans the full image width the buffer holds a whole stride, padding included; otherwise
        /// it holds only the row's pixel bytes. Example: a 10-pixel Bgr24 row with a 32-byte stride
        /// gets 32 bytes for a full-width lock and 30 bytes for a narrower one.
        /// </summary>
        public void LockPixelsForSerialAccess(System.Drawing.Rectangle rect, BitmapLockMode lockMode, PixelFormat pixelFormat)
        {
            LockPixelsForSerialAccess(rect, lockMode, pixelFormat, null, false);
            int bufferLength;
            if (rect.Width == image.Width)
                bufferLength = System.Math.Abs(stride);
            else
                bufferLength = lockData.GetRowWidthInBytes();
            SerialBuffer = new byte[bufferLength];
        }

        /// <summary>
        /// Safe to call repeatedly, since a null lockData returns at once. The monitor on the
        /// bitmap is exited under the same NonExclusiveWrite test that decided whether
        /// LockBitmapPixels entered it, so the two stay paired.
        /// </summary>
        public void UnlockPixels()
        {
            if (lockData == null)
                return;
            BitmapLockMode lockMode = lockData.GetLockMode();
            // The lock mode is read before UnlockBits because lockData must not be used afterwards
            // to decide the monitor exit.
            bitmap.UnlockBits(lockData);
            if ((lockMode & BitmapLockMode.NonExclusiveWrite) != BitmapLockMode.NonExclusiveWrite)
                System.Threading.Monitor.Exit(bitmap);
            lockData = null;
            scan0 = 0L;
            stride = 0;
            strideLength = 0;
        }

        /// <summary>
        /// Returns a new array of |stride| bytes, so the row's padding bytes are included along
        /// with the pixel data.
        /// </summary>
        public byte[] ReadRowData(int row)
        {
            if (row < 0)
                throw new System.ArgumentOutOfRangeException(ColorConversion.StringTable.RowParamName());
            if (row >= lockRectangle.Height)
                throw new System.ArgumentOutOfRangeException(ColorConversion.StringTable.RowParamName());
            System.IntPtr rowPointer = new System.IntPtr(scan0 + row * stride);
            byte[] rowData = new byte[System.Math.Abs(stride)];
            System.Runtime.InteropServices.Marshal.Copy(rowPointer, rowData, 0, rowData.Length);
            return rowData;
        }

        public void ReadRowData(int row, byte[] rowData)
        {
            ReadRowData(row, rowData, 0);
        }

        /// <summary>
        /// The buffer must have room for rowWidthInBytes after offset; the copy takes up to a full
        /// stride if the buffer allows it. Example: stride 32, row width 30, a 31-byte buffer at
        /// offset 0 receives 31 bytes.
        /// </summary>
        public void ReadRowData(int row, byte[] rowData, int offset)
        {
            if (row < 0 || row >= lockRectangle.Height)
                throw new System.ArgumentOutOfRangeException(ColorConversion.StringTable.RowParamName());
            if (rowData == null)
                throw new System.ArgumentNullException(ColorConversion.StringTable.RowDataParamName());
            if (rowData.Length - offset < rowWidthInBytes)
                throw new System.ArgumentOutOfRangeException(ColorConversion.StringTable.RowDataParamName(), ColorConversion.StringTable.RowDataTooSmallMessage());
            System.IntPtr rowPointer = new System.IntPtr(scan0 + row * stride);
            System.Runtime.InteropServices.Marshal.Copy(rowPointer, rowData, offset, System.Math.Min(strideLength, rowData.Length - offset));
        }

        /// <summary>
        /// Checks only the row index and a non-null buffer; offset and length go unchecked into the
        /// unsafe copy.
        /// </summary>
        public void ReadRowData(int row, byte[] rowData, int offset, int length)
        {
            if (row < 0)
                throw new System.ArgumentOutOfRangeException(ColorConversion.StringTable.RowParamName());
            if (row >= lockRectangle.Height)
                throw new System.ArgumentOutOfRangeException(ColorConversion.StringTable.RowParamName());
            if (rowData == null)
                throw new System.ArgumentNullException(ColorConversion.StringTable.RowDataParamName());
            ReadRowDataUnsafe(row, rowData, offset, length);
        }

        /// <summary>
        /// Performs no checks at all; the caller must guarantee a locked state, a valid row and a
        /// length that fits both the row and the array.
        /// </summary>
        public void ReadRowDataUnsafe(int row, byte[] rowData, int offset, int length)
        {
            System.IntPtr rowPointer = new System.IntPtr(scan0 + row * stride);
            System.Runtime.InteropServices.Marshal.Copy(rowPointer, rowData, offset, length);
        }

        /// <summary>
        /// Same as the overload above, but starts offsetInRow bytes into the row; the column
        /// readers use it to fetch single pixels.
        /// </summary>
        public void ReadRowDataUnsafe(int row, int offsetInRow, byte[] rowData, int offsetInRowData, int length)
        {
            System.IntPtr rowPointer = new System.IntPtr(scan0 + row * stride + offsetInRow);
            System.Runtime.InteropServices.Marshal.Copy(rowPointer, rowData, offsetInRowData, length);
        }

        /// <summary>
        /// Copies one row into the serial buffer and advances without checking the end; callers
        /// should test EndOfSerialData first or use TryReadRowAndMoveToNext.
        /// </summary>
        public void ReadRowAndMoveToNext()
        {
            System.Runtime.InteropServices.Marshal.Copy(new System.IntPtr(serialPosition), serialBuffer, 0, serialCopyLength);
            serialPosition += serialStep;
        }

        /// <summary>
        /// Reads and advances only while the position is inside the range set by
        /// LockPixelsForSerialAccess; returns false without moving once the range is exhausted, so
        /// it can drive a while loop.
        /// </summary>
        public bool TryReadRowAndMoveToNext()
        {
            // The sign of serialStep picks the comparison, matching the end addresses computed for
            // forward and reverse walks with either stride sign.
            if (serialStep > 0 ? serialPosition < serialEnd : serialPosition >= serialEnd)
            {
                System.Runtime.InteropServices.Marshal.Copy(new System.IntPtr(serialPosition), serialBuffer, 0, serialCopyLength);
                serialPosition += serialStep;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Like TryReadRowAndMoveToNext but leaves the position unchanged, so repeated calls read
        /// the same row.
        /// </summary>
        public bool TryReadRow()
        {
            if (serialStep > 0 ? serialPosition < serialEnd : serialPosition >= serialEnd)
            {
                System.Runtime.InteropServices.Marshal.Copy(new System.IntPtr(serialPosition), serialBuffer, 0, serialCopyLength);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the current serial row without a range check and without advancing.
        /// </summary>
        public void ReadRow()
        {
            System.Runtime.InteropServices.Marshal.Copy(new System.IntPtr(serialPosition), serialBuffer, 0, serialCopyLength);
        }

        public void WriteRowData(int row, byte[] rowData)
        {
            WriteRowData(row, rowData, 0);
        }

        /// <summary>
        /// Writes at least rowWidthInBytes and up to a full stride from the buffer, the same sizing
        /// rule as the matching ReadRowData overload.
        /// </summary>
        public void WriteRowData(int row, byte[] rowData, int offset)
        {
            if (row < 0)
                throw new System.ArgumentOutOfRangeException(ColorConversion.StringTable.RowParamName());
            if (row >= lockRectangle.Height)
                throw new System.ArgumentOutOfRangeException(ColorConversion.StringTable.RowParamName());
            if (rowData == null)
                throw new System.ArgumentOutOfRangeException(ColorConversion.StringTable.RowDataParamName());
            if (offset < 0)
                throw new System.ArgumentOutOfRangeException(ColorConversion.StringTable.OffsetParamName());
            if (rowData.Length - offset < rowWidthInBytes)
                throw new System.ArgumentOutOfRangeException(ColorConversion.StringTable.RowDataParamName(), ColorConversion.StringTable.RowDataTooSmallMessage());
            System.IntPtr rowPointer = new System.IntPtr(scan0 + row * stride);
            System.Runtime.InteropServices.Marshal.Copy(rowData, offset, rowPointer, System.Math.Min(strideLength, rowData.Length - offset));
        }

        /// <summary>
        /// Validates row, buffer and a non-negative offset, but leaves length for the unsafe write
        /// to use as given.
        /// </summary>
        public void WriteRowData(int row, byte[] rowData, int offset, int length)
        {
            if (row < 0)
                throw new System.ArgumentOutOfRangeException(ColorConversion.StringTable.RowParamName());
            if (row >= lockRectangle.Height)
                throw new System.ArgumentOutOfRangeException(ColorConversion.StringTable.RowParamName());
            if (rowData == null)
                throw new System.ArgumentOutOfRangeException(ColorConversion.StringTable.RowDataParamName());
            if (offset < 0)
                throw new System.ArgumentOutOfRangeException(ColorConversion.StringTable.OffsetParamName());
            WriteRowDataUnsafe(row, rowData, offset, length);
        }

        /// <summary>
        /// No checks; writes length bytes starting at the row's first byte.
        /// </summary>
        public void WriteRowDataUnsafe(int row, byte[] rowData, int offset, int length)
        {
            System.IntPtr rowPointer = new System.IntPtr(scan0 + row * stride);
            System.Runtime.InteropServices.Marshal.Copy(rowData, offset, rowPointer, length);
        }

        public void WriteRowDataUnsafe(int row, int offsetInRow, byte[] rowData, int offsetInRowData, int length)
        {
            System.IntPtr rowPointer = new System.IntPtr(scan0 + row * stride + offsetInRow);
            System.Runtime.InteropServices.Marshal.Copy(rowData, offsetInRowData, rowPointer, length);
        }

        /// <summary>
        /// Writes serialCopyLength bytes from the serial buffer to the current row and advances
        /// without an end check.
        /// </summary>
        public void WriteRowAndMoveToNext()
        {
            System.Runtime.InteropServices.Marshal.Copy(serialBuffer, 0, new System.IntPtr(serialPosition), serialCopyLength);
            serialPosition += serialStep;
        }

        /// <summary>
        /// Writes only count bytes from the start of the serial buffer, letting a caller store
        /// fewer bytes than serialCopyLength.
        /// </summary>
        public void WriteRowAndMoveToNext(int count)
        {
            System.Runtime.InteropServices.Marshal.Copy(serialBuffer, 0, new System.IntPtr(serialPosition), count);
            serialPosition += serialStep;
        }

        /// <summary>
        /// Writes the serial buffer to the current row without advancing, so a following call
        /// targets the same row.
        /// </summary>
        public void WriteRow()
        {
            System.Runtime.InteropServices.Marshal.Copy(serialBuffer, 0, new System.IntPtr(serialPosition), serialCopyLength);
        }

        /// <summary>
        /// Fast path for 24- and 32-bit layouts only. For Bgr24 the int is turned into an
        /// Rgb24Color and its alpha is not stored; for Bgr32 and Bgra32 the int goes to memory
        /// unchanged. Any other locked format throws InvalidOperationException instead of
        /// converting.
        /// </summary>
        public void SetPixelArgbColor(int x, int y, int color)
        {
            CheckPixelCoordinates(x, y);
            switch (lockData.GetPixelFormat())
            {
                case PixelFormat.Bgr24:
                    SetPixel24(x, y, new Vintasoft.Imaging.ImageColors.Rgb24Color(color));
                    return;
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                    SetPixel32(x, y, color);
                    return;
                default:
                    throw new System.InvalidOperationException();
            }
        }

        /// <summary>
        /// Returns the pixel as a packed ARGB int. The 24- and 32-bit formats read memory directly;
        /// every other format goes through GetPixelColor and ToArgb32Color, so unsupported formats
        /// throw NotSupportedException from there.
        /// </summary>
        public int GetPixelArgbColor(int x, int y)
        {
            CheckPixelCoordinates(x, y);
            switch (lockData.GetPixelFormat())
            {
                case PixelFormat.Bgr24:
                    return GetPixel24(x, y);
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                    return GetPixel32(x, y);
                default:
                    return GetPixelColor(x, y).ToArgb32Color().GetAsArgb32();
            }
        }

        /// <summary>
        /// Writes one pixel in the locked format after a bounds check against the lock rectangle.
        /// Indexed, BlackWhite and Gray8 formats require an IndexedColor and throw
        /// ArgumentException for anything else. The other formats accept any color, use it as is
        /// when it already has the native type and otherwise convert it through ToArgb32Color.
        /// </summary>
        public void SetPixelColor(int x, int y, Vintasoft.Imaging.ImageColors.ColorBase color)
        {
            CheckPixelCoordinates(x, y);
            switch (lockData.GetPixelFormat())
            {
                case PixelFormat.Indexed1:
                case PixelFormat.BlackWhite:
                    SetIndexed1Pixel(x, y, ToIndexedColor(color));
                    return;
                case PixelFormat.Indexed4:
                    SetIndexed4Pixel(x, y, ToIndexedColor(color));
                    return;
                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                    SetIndexed8Pixel(x, y, ToIndexedColor(color));
                    return;
                case PixelFormat.Bgr24:
                    if (color is Vintasoft.Imaging.ImageColors.Rgb24Color)
                        SetPixel24(x, y, (Vintasoft.Imaging.ImageColors.Rgb24Color)color);
                    else
                        SetPixel24(x, y, color.ToArgb32Color());
                    return;
                case PixelFormat.Bgr555:
                    // The as-cast keeps an Rgb16Color555 untouched; any other color is rebuilt
                    // from its 32-bit ARGB form before packing into 16 bits.
                    Vintasoft.Imaging.ImageColors.Rgb16Color555 color555 = color as Vintasoft.Imaging.ImageColors.Rgb16Color555;
                    if (color555 == null)
                        color555 = new Vintasoft.Imaging.ImageColors.Rgb16Color555(color.ToArgb32Color());
                    SetPixel16(x, y, color555.ToRgb16());
                    return;
                case PixelFormat.Bgr565:
                    Vintasoft.Imaging.ImageColors.Rgb16Color565 color565 = color as Vintasoft.Imaging.ImageColors.Rgb16Color565;
                    if (color565 == null)
                        color565 = new Vintasoft.Imaging.ImageColors.Rgb16Color565(color.ToArgb32Color());
                    SetPixel16(x, y, color565.ToRgb16());
                    return;
                case PixelFormat.Gray16:
                    Vintasoft.Imaging.ImageColors.Gray16Color gray16 = color as Vintasoft.Imaging.ImageColors.Gray16Color;
                    if (gray16 == null)
                        gray16 = new Vintasoft.Imaging.ImageColors.Gray16Color(color.ToArgb32Color());
                    SetPixel16(x, y, gray16.Luminance);
                    return;
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                    // The whole 32-bit value is written, so for Bgr32 the alpha byte of the color
                    // also lands in memory.
                    SetPixel32(x, y, color.ToArgb32Color().GetAsArgb32());
                    return;
                case PixelFormat.Bgr48:
                    Vintasoft.Imaging.ImageColors.Rgb48Color rgb48 = color as Vintasoft.Imaging.ImageColors.Rgb48Color;
                    if (rgb48 == null)
                        rgb48 = new Vintasoft.Imaging.ImageColors.Rgb48Color(color.ToArgb32Color());
                    SetPixel48(x, y, rgb48);
                    return;
                case PixelFormat.Bgra64:
                    Vintasoft.Imaging.ImageColors.Argb64Color argb64 = color as Vintasoft.Imaging.ImageColors.Argb64Color;
                    if (argb64 == null)
                        argb64 = new Vintasoft.Imaging.ImageColors.Argb64Color(color.ToArgb32Color());
                    SetPixel64(x, y, argb64);
                    return;
                default:
                    throw new System.NotSupportedException(lockData.GetPixelFormat().ToString());
            }
        }

        /// <summary>
        /// Reads one pixel and wraps it in the color type matching the locked format. Indexed,
        /// BlackWhite and Gray8 pixels carry the image's palette; Bgr555 and Bgr565 raw values are
        /// narrowed to short before wrapping.
        /// </summary>
        public Vintasoft.Imaging.ImageColors.ColorBase GetPixelColor(int x, int y)
        {
            CheckPixelCoordinates(x, y);
            switch (lockData.GetPixelFormat())
            {
                case PixelFormat.Indexed1:
                case PixelFormat.BlackWhite:
                    return GetIndexed1Pixel(x, y);
                case PixelFormat.Indexed4:
                    return GetIndexed4Pixel(x, y);
                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                    return GetIndexed8Pixel(x, y);
                case PixelFormat.Bgr24:
                    return new Vintasoft.Imaging.ImageColors.Rgb24Color(GetPixel24(x, y));
                case PixelFormat.Bgr555:
                    return new Vintasoft.Imaging.ImageColors.Rgb16Color555((short)GetPixel16(x, y));
                case PixelFormat.Bgr565:
                    return new Vintasoft.Imaging.ImageColors.Rgb16Color565((short)GetPixel16(x, y));
                case PixelFormat.Gray16:
                    return new Vintasoft.Imaging.ImageColors.Gray16Color(GetPixel16(x, y));
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                    return Vintasoft.Imaging.ImageColors.Argb32Color.FromArgb(GetPixel32(x, y));
                case PixelFormat.Bgr48:
                    return GetPixel48(x, y);
                case PixelFormat.Bgra64:
                    return GetPixel64(x, y);
                default:
                    throw new System.NotSupportedException(lockData.GetPixelFormat().ToString());
            }
        }

        /// <summary>
        /// Unlocks first, then releases the bitmap with the same rendering settings used to acquire
        /// it. Setting bitmap to null before the release makes a second Close skip the release.
        /// </summary>
        public void Close()
        {
            UnlockPixels();
            imageWidth = 0;
            imageHeight = 0;
            if (bitmap != null)
            {
                bitmap = null;
                image.ReleaseBitmap(renderingSettings);
            }
        }

        /// <summary>
        /// Suppressing finalization is needed because Dispose(true) already ran Close; the
        /// finalizer would otherwise call Dispose(false) later for nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Locks the rectangle and caches scan0, stride and row width for every later read and
        /// write. Unless the mode includes NonExclusiveWrite, the bitmap monitor is entered first
        /// and held until UnlockPixels, so two exclusive locks on one bitmap serialize across
        /// threads. If LockBits throws, the monitor is released before the exception propagates.
        /// </summary>
        internal void LockBitmapPixels(System.Drawing.Rectangle rect, BitmapLockMode lockMode, PixelFormat pixelFormat)
        {
            if ((lockMode & BitmapLockMode.NonExclusiveWrite) != BitmapLockMode.NonExclusiveWrite)
                System.Threading.Monitor.Enter(bitmap);
            try
            {
                lockData = bitmap.LockBits(rect.X, rect.Y, rect.Width, rect.Height, lockMode, pixelFormat);
            }
            catch
            {
                if ((lockMode & BitmapLockMode.NonExclusiveWrite) != BitmapLockMode.NonExclusiveWrite)
                    System.Threading.Monitor.Exit(bitmap);
                throw;
            }
            // Each value cached below feeds every address computation in the accessors, so they
            // are set only after LockBits has succeeded.
            SetLockRectangle(rect);
            scan0 = lockData.GetScan0().ToInt64();
            stride = lockData.GetStride();
            strideLength = System.Math.Abs(stride);
            // Any earlier serial position is discarded; serial setup in LockPixelsForSerialAccess
            // adjusts it afterwards for reverse mode.
            serialPosition = scan0;
            rowWidthInBytes = lockData.GetRowWidthInBytes();
        }

        /// <summary>
        /// Unpacks one 1-bit row into booleans, most significant bit first. The shift count is 7 -
        /// i % 8, because - binds tighter than &lt;&lt;. Example: i = 10 tests bit 5 (mask 32) of
        /// byte 1.
        /// </summary>
        internal void ReadBlackWhiteRow(int width, int row, bool[] values)
        {
            int rowLength = System.Math.Abs(stride);
            byte[] rowBytes = new byte[rowLength];
            ReadRowDataUnsafe(row, rowBytes, 0, rowLength);
            for (int i = 0; i < width; i++)
            {
                int mask = 1 << 7 - i % 8;
                values[i] = (rowBytes[i / 8] & mask) > 0;
            }
        }

        /// <summary>
        /// Reads one bit per row straight from memory at the column's byte. Example: column 13 uses
        /// byte 1 and mask 1 &lt;&lt; 2 = 4.
        /// </summary>
        internal void ReadBlackWhiteColumn(int height, int column, bool[] values)
        {
            int byteOffset = column / 8;
            byte mask = (byte)(1 << 7 - column % 8);
            for (int i = 0; i < height; i++)
            {
                long address = scan0 + i * stride + byteOffset;
                values[i] = (System.Runtime.InteropServices.Marshal.ReadByte(new System.IntPtr(address)) & mask) > 0;
            }
        }

        /// <summary>
        /// Splits each byte into two 4-bit values, high nibble first. Example: byte 0xAB gives 10
        /// then 11. For an odd width the last byte's low nibble is skipped, so width 5 stores
        /// values 0 to 4 only.
        /// </summary>
        internal void ReadIndexed4Row(int width, int row, byte[] values)
        {
            int rowLength = System.Math.Abs(Stride);
            byte[] rowBytes = new byte[rowLength];
            ReadRowDataUnsafe(row, rowBytes, 0, rowLength);
            int byteIndex = 0;
            for (int i = 0; i < width; i += 2)
            {
                byte value = rowBytes[byteIndex++];
                values[i] = (byte)(value >> 4);
                if (i < width - 1)
                    values[i + 1] = (byte)(value & 15);
            }
        }

        /// <summary>
        /// Even columns use the high nibble and odd columns the low nibble of byte column / 2, read
        /// one byte per row.
        /// </summary>
        internal void ReadIndexed4Column(int height, int column, byte[] values)
        {
            byte[] buffer = new byte[1];
            int byteOffset = column / 2;
            bool highNibble = column % 2 == 0;
            for (int i = 0; i < height; i++)
            {
                ReadRowDataUnsafe(i, byteOffset, buffer, 0, 1);
                values[i] = highNibble ? (byte)(buffer[0] >> 4) : (byte)(buffer[0] & 15);
            }
        }

        /// <summary>
        /// Copies width bytes from the start of the row; values must hold at least width entries.
        /// </summary>
        internal void ReadIndexed8Row(int width, int row, byte[] values)
        {
            ReadRowDataUnsafe(row, values, 0, width);
        }

        /// <summary>
        /// Row i's byte at the given column lands in values[i], one single-byte copy per row.
        /// </summary>
        internal void ReadIndexed8Column(int height, int column, byte[] values)
        {
            for (int i = 0; i < height; i++)
                ReadRowDataUnsafe(i, column, values, i, 1);
        }

        /// <summary>
        /// Each pixel is two bytes, low byte first. It is reduced to 8 bits by
        /// LinearConvert16BitTo8Bit and returned as an opaque gray ARGB int with equal red, green
        /// and blue.
        /// </summary>
        internal void ReadGray16Row(int width, int row, int[] values)
        {
            int rowLength = System.Math.Abs(Stride);
            byte[] rowBytes = new byte[rowLength];
            ReadRowDataUnsafe(row, rowBytes, 0, rowLength);
            for (int i = 0, byteIndex = 0; i < width; i++, byteIndex += 2)
            {
                int value = rowBytes[byteIndex] | rowBytes[byteIndex + 1] << 8;
                byte gray = Vintasoft.Imaging.ImageColors.ColorBase.LinearConvert16BitTo8Bit(value);
                values[i] = OpaqueAlphaMask + (gray << 16) + (gray << 8) + gray;
            }
        }

        /// <summary>
        /// Despite the name, this reads the locked 1-bit row and fills values starting at offset,
        /// storing setValue for each set bit and clearValue for each clear bit. It uses the same
        /// most-significant-bit-first order as ReadBlackWhiteRow. Pixel memory is not changed.
        /// </summary>
        internal void WriteBlackWhiteRow(int width, int row, byte[] values, int offset, byte setValue, byte clearValue)
        {
            byte[] rowBytes = new byte[strideLength];
            ReadRowDataUnsafe(row, rowBytes, 0, strideLength);
            for (int i = 0; i < width; i++)
            {
                int mask = 0x80 >> i % 8;
                values[offset + i] = (rowBytes[i / 8] & mask) > 0 ? setValue : clearValue;
            }
        }

        internal void WriteBlackWhiteRow(int width, int row, byte[] values, byte setValue, byte clearValue)
        {
            WriteBlackWhiteRow(width, row, values, 0, setValue, clearValue);
        }

        /// <summary>
        /// Column counterpart of ReadGray16Row: two bytes per row at column * 2, reduced to 8-bit
        /// gray with opaque alpha.
        /// </summary>
        internal void ReadGray16Column(int height, int column, int[] values)
        {
            byte[] buffer = new byte[2];
            int byteOffset = column * 2;
            for (int i = 0; i < height; i++)
            {
                ReadRowDataUnsafe(i, byteOffset, buffer, 0, 2);
                int value = buffer[0] | buffer[1] << 8;
                byte gray = Vintasoft.Imaging.ImageColors.ColorBase.LinearConvert16BitTo8Bit(value);
                values[i] = OpaqueAlphaMask + (gray << 16) + (gray << 8) + gray;
            }
        }

        /// <summary>
        /// Memory holds blue, green, red per pixel; they are repacked as 0xFFRRGGBB. Example: bytes
        /// 10, 20, 30 become 0xFF1E140A.
        /// </summary>
        internal void ReadRgb24Row(int width, int row, int[] values)
        {
            int rowLength = System.Math.Abs(Stride);
            byte[] rowBytes = new byte[rowLength];
            ReadRowDataUnsafe(row, rowBytes, 0, rowLength);
            for (int i = 0, byteIndex = 0; i < width; i++, byteIndex += 3)
            {
                int blue = rowBytes[byteIndex];
                int green = rowBytes[byteIndex + 1];
                int red = rowBytes[byteIndex + 2];
                values[i] = OpaqueAlphaMask + (red << 16) + (green << 8) + blue;
            }
        }

        /// <summary>
        /// Column counterpart of ReadRgb24Row, reading three bytes per row at column * 3.
        /// </summary>
        internal void ReadRgb24Column(int height, int column, int[] values)
        {
            byte[] buffer = new byte[3];
            int byteOffset = column * 3;
            for (int i = 0; i < height; i++)
            {
                ReadRowDataUnsafe(i, byteOffset, buffer, 0, 3);
                int blue = buffer[0];
                int green = buffer[1];
                int red = buffer[2];
                values[i] = OpaqueAlphaMask + (red << 16) + (green << 8) + blue;
            }
        }

        /// <summary>
        /// Packs blue, green, red and alpha bytes into ARGB ints. When withAlpha is false the
        /// stored alpha byte is ignored and the result is forced opaque.
        /// </summary>
        internal void ReadArgb32Row(int width, int row, int[] values, bool withAlpha)
        {
            int rowLength = System.Math.Abs(Stride);
            byte[] rowBytes = new byte[rowLength];
            ReadRowDataUnsafe(row, rowBytes, 0, rowLength);
            for (int i = 0, byteIndex = 0; i < width; i++, byteIndex += 4)
            {
                int blue = rowBytes[byteIndex];
                int green = rowBytes[byteIndex + 1];
                int red = rowBytes[byteIndex + 2];
                if (withAlpha)
                {
                    int alpha = rowBytes[byteIndex + 3];
                    values[i] = (alpha << 24) + (red << 16) + (green << 8) + blue;
                }
                else
                {
                    values[i] = OpaqueAlphaMask + (red << 16) + (green << 8) + blue;
                }
            }
        }

        internal void ReadArgb32Column(int height, int column, int[] values, bool withAlpha)
        {
            int byteOffset = column * 4;
            // Without alpha only three bytes per row are copied, since the fourth byte would be
            // discarded anyway.
            byte[] buffer = new byte[withAlpha ? 4 : 3];
            for (int i = 0; i < height; i++)
            {
                ReadRowDataUnsafe(i, byteOffset, buffer, 0, buffer.Length);
                int blue = buffer[0];
                int green = buffer[1];
                int red = buffer[2];
                if (withAlpha)
                {
                    int alpha = buffer[3];
                    values[i] = (alpha << 24) + (red << 16) + (green << 8) + blue;
                }
                else
                {
                    values[i] = OpaqueAlphaMask + (red << 16) + (green << 8) + blue;
                }
            }
        }

        /// <summary>
        /// Coordinates are relative to the locked rectangle, not to the whole image; for example, x
        /// = 0 is the rectangle's left edge.
        /// </summary>
        private void CheckPixelCoordinates(int x, int y)
        {
            if (x < 0 || x >= lockRectangle.Width)
                throw new System.ArgumentOutOfRangeException(ColorConversion.StringTable.XParamName());
            if (y < 0 || y >= lockRectangle.Height)
                throw new System.ArgumentOutOfRangeException(ColorConversion.StringTable.YParamName());
        }

        private void SetLockRectangle(System.Drawing.Rectangle rect)
        {
            lockRectangle = rect;
        }

        /// <summary>
        /// Bit 7 of each byte is the leftmost pixel, so x % 8 counts from the high bit. The index,
        /// 0 or 1, is looked up in the image's palette.
        /// </summary>
        private Vintasoft.Imaging.ImageColors.IndexedColor GetIndexed1Pixel(int x, int y)
        {
            byte value = System.Runtime.InteropServices.Marshal.ReadByte(new System.IntPtr(scan0 + y * Stride + x / 8));
            byte index = (value & 1 << 7 - x % 8) == 0 ? (byte)0 : (byte)1;
            return new Vintasoft.Imaging.ImageColors.IndexedColor(image.Palette, index);
        }

        /// <summary>
        /// Read-modify-write of one byte so the other seven pixels sharing it keep their values. ^
        /// binds looser than the shift, giving a mask with a single cleared bit. Example: x = 3
        /// gives 16 ^ 255 = 239. Index 1 then sets that bit again; any other index leaves it
        /// cleared.
        /// </summary>
        private void SetIndexed1Pixel(int x, int y, Vintasoft.Imaging.ImageColors.IndexedColor color)
        {
            System.IntPtr address = new System.IntPtr(scan0 + y * Stride + x / 8);
            byte value = System.Runtime.InteropServices.Marshal.ReadByte(address);
            byte clearMask = (byte)(1 << 7 - x % 8 ^ 255);
            value &= clearMask;
            if (color.Index == 1)
                value |= (byte)(clearMask ^ 255);
            System.Runtime.InteropServices.Marshal.WriteByte(address, value);
        }

        /// <summary>
        /// Even x reads the high nibble and odd x the low nibble of byte x / 2, then pairs the
        /// index with the image's palette.
        /// </summary>
        private Vintasoft.Imaging.ImageColors.IndexedColor GetIndexed4Pixel(int x, int y)
        {
            byte value = System.Runtime.InteropServices.Marshal.ReadByte(new System.IntPtr(scan0 + y * Stride + x / 2));
            byte index = (byte)(x % 2 == 0 ? value >> 4 : value & 15);
            return new Vintasoft.Imaging.ImageColors.IndexedColor(image.Palette, index);
        }

        /// <summary>
        /// Keeps the neighbouring nibble intact. Example: x even, stored byte 0x3C, index 0xA gives
        /// 0xAC. The (byte) cast drops any bits of an even-x index shifted past bit 7.
        /// </summary>
        private void SetIndexed4Pixel(int x, int y, Vintasoft.Imaging.ImageColors.IndexedColor color)
        {
            System.IntPtr address = new System.IntPtr(scan0 + y * Stride + x / 2);
            byte value = System.Runtime.InteropServices.Marshal.ReadByte(address);
            if (x % 2 == 0)
            {
                value &= 15;
                value |= (byte)(color.Index << 4);
            }
            else
            {
                value &= 240;
                value |= color.Index;
            }
            System.Runtime.InteropServices.Marshal.WriteByte(address, value);
        }

        private Vintasoft.Imaging.ImageColors.IndexedColor GetIndexed8Pixel(int x, int y)
        {
            return new Vintasoft.Imaging.ImageColors.IndexedColor(image.Palette, System.Runtime.InteropServices.Marshal.ReadByte(new System.IntPtr(scan0 + y * Stride + x)));
        }

        /// <summary>
        /// One byte per pixel, so the palette index is written as is.
        /// </summary>
        private void SetIndexed8Pixel(int x, int y, Vintasoft.Imaging.ImageColors.IndexedColor color)
        {
            System.Runtime.InteropServices.Marshal.WriteByte(new System.IntPtr(scan0 + y * Stride + x), color.Index);
        }

        /// <summary>
        /// Two bytes per pixel, assembled low byte first.
        /// </summary>
        private int GetPixel16(int x, int y)
        {
            byte[] bytes = new byte[2];
            System.Runtime.InteropServices.Marshal.Copy(new System.IntPtr(scan0 + y * Stride + x * 2), bytes, 0, bytes.Length);
            return bytes[0] | bytes[1] << 8;
        }

        /// <summary>
        /// Splits the value low byte first, the inverse of GetPixel16; bits above 16 are dropped.
        /// </summary>
        private void SetPixel16(int x, int y, int value)
        {
            byte[] bytes = new byte[2];
            bytes[0] = (byte)value;
            bytes[1] = (byte)(value >> 8);
            System.Runtime.InteropServices.Marshal.Copy(bytes, 0, new System.IntPtr(scan0 + y * Stride + x * 2), bytes.Length);
        }

        /// <summary>
        /// Memory order is blue, green, red, so the bytes map straight onto the low three bytes of
        /// an ARGB int, and alpha is forced to 255.
        /// </summary>
        private int GetPixel24(int x, int y)
        {
            byte[] bytes = new byte[3];
            System.Runtime.InteropServices.Marshal.Copy(new System.IntPtr(scan0 + y * Stride + x * 3), bytes, 0, bytes.Length);
            return bytes[0] | bytes[1] << 8 | bytes[2] << 16 | OpaqueAlphaMask;
        }

        /// <summary>
        /// Stores blue, green and red in memory order; the color's alpha, if any, has nowhere to go
        /// in a 24-bit pixel.
        /// </summary>
        private void SetPixel24(int x, int y, Vintasoft.Imaging.ImageColors.Rgb24Color color)
        {
            byte[] bytes = new byte[3];
            bytes[0] = color.Blue;
            bytes[1] = color.Green;
            bytes[2] = color.Red;
            System.Runtime.InteropServices.Marshal.Copy(bytes, 0, new System.IntPtr(scan0 + y * Stride + x * 3), bytes.Length);
        }

        /// <summary>
        /// Reads the four bytes as one native int; on little-endian hardware memory order B, G, R,
        /// A yields 0xAARRGGBB.
        /// </summary>
        private int GetPixel32(int x, int y)
        {
            return System.Runtime.InteropServices.Marshal.ReadInt32(new System.IntPtr(scan0 + y * Stride + x * 4));
        }

        private void SetPixel32(int x, int y, int value)
        {
            System.Runtime.InteropServices.Marshal.WriteInt32(new System.IntPtr(scan0 + y * Stride + x * 4), value);
        }

        /// <summary>
        /// Six bytes per pixel: blue, green and red, each a 16-bit little-endian value.
        /// </summary>
        private Vintasoft.Imaging.ImageColors.Rgb48Color GetPixel48(int x, int y)
        {
            byte[] bytes = new byte[6];
            System.Runtime.InteropServices.Marshal.Copy(new System.IntPtr(scan0 + y * Stride + x * 6), bytes, 0, bytes.Length);
            int blue = bytes[0] | bytes[1] << 8;
            int green = bytes[2] | bytes[3] << 8;
            int red = bytes[4] | bytes[5] << 8;
            return new Vintasoft.Imaging.ImageColors.Rgb48Color(red, green, blue);
        }

        /// <summary>
        /// Writes the low and high byte of each 16-bit channel in blue, green, red order, mirroring
        /// GetPixel48.
        /// </summary>
        private void SetPixel48(int x, int y, Vintasoft.Imaging.ImageColors.Rgb48Color color)
        {
            byte[] bytes = new byte[6];
            bytes[0] = (byte)color.Blue;
            bytes[1] = (byte)(color.Blue >> 8);
            bytes[2] = (byte)color.Green;
            bytes[3] = (byte)(color.Green >> 8);
            bytes[4] = (byte)color.Red;
            bytes[5] = (byte)(color.Red >> 8);
            System.Runtime.InteropServices.Marshal.Copy(bytes, 0, new System.IntPtr(scan0 + y * Stride + x * 6), bytes.Length);
        }

        /// <summary>
        /// Eight bytes per pixel: blue, green, red and alpha, each 16-bit little-endian.
        /// </summary>
        private Vintasoft.Imaging.ImageColors.Argb64Color GetPixel64(int x, int y)
        {
            byte[] bytes = new byte[8];
            System.Runtime.InteropServices.Marshal.Copy(new System.IntPtr(scan0 + y * Stride + x * 8), bytes, 0, bytes.Length);
            int blue = bytes[0] | bytes[1] << 8;
            int green = bytes[2] | bytes[3] << 8;
            int red = bytes[4] | bytes[5] << 8;
            int alpha = bytes[6] | bytes[7] << 8;
            return new Vintasoft.Imaging.ImageColors.Argb64Color(alpha, red, green, blue);
        }

        /// <summary>
        /// Writes blue, green, red and alpha as 16-bit little-endian pairs, mirroring GetPixel64.
        /// </summary>
        private void SetPixel64(int x, int y, Vintasoft.Imaging.ImageColors.Argb64Color color)
        {
            byte[] bytes = new byte[8];
            bytes[0] = (byte)color.Blue;
            bytes[1] = (byte)(color.Blue >> 8);
            bytes[2] = (byte)color.Green;
            bytes[3] = (byte)(color.Green >> 8);
            bytes[4] = (byte)color.Red;
            bytes[5] = (byte)(color.Red >> 8);
            bytes[6] = (byte)color.Alpha;
            bytes[7] = (byte)(color.Alpha >> 8);
            System.Runtime.InteropServices.Marshal.Copy(bytes, 0, new System.IntPtr(scan0 + y * Stride + x * 8), bytes.Length);
        }

        /// <summary>
        /// No conversion is attempted: a non-indexed color throws ArgumentException, so indexed
        /// formats never pick palette entries by nearest match.
        /// </summary>
        private Vintasoft.Imaging.ImageColors.IndexedColor ToIndexedColor(Vintasoft.Imaging.ImageColors.ColorBase color)
        {
            if (color is Vintasoft.Imaging.ImageColors.IndexedColor)
                return (Vintasoft.Imaging.ImageColors.IndexedColor)color;
            throw new System.ArgumentException(ColorConversion.StringTable.ColorNotIndexedMessage());
        }

        /// <summary>
        /// The flag makes repeated Dispose calls harmless; Close runs only on the explicit path,
        /// where touching managed objects is allowed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                    Close();
                isDisposed = true;
            }
        }
    }
}
