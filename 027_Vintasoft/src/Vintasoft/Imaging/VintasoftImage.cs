using System;
using System.Drawing;
using System.IO;

using ColorConversion;

using Vintasoft.Imaging.Codecs.Decoders;

namespace Vintasoft.Imaging
{
    /// <summary>
    /// Represents a raster image: its size, pixel format, palette, resolution and pixels,
    /// loaded from an image source (through a decoder) or created in memory.
    /// </summary>
    public partial class VintasoftImage : IDisposable, ICloneable
    {

        #region Fields

        /// <summary>
        /// The bitmap of the image; null until the image is decoded from its source.
        /// </summary>
        VintasoftBitmap _bitmap;

        /// <summary>
        /// <b>True</b> if this image disposes <see cref="_bitmap"/>.
        /// </summary>
        bool _ownsBitmap = true;

        /// <summary>
        /// The image information read from the source before the image is decoded.
        /// </summary>
        ImageInfo _sourceImageInfo;

        RenderingSettings _renderingSettings = RenderingSettings.Empty;

        PixelManipulator _pixelManipulator;

        bool _isChanged;

        bool _isDisposed;

        bool _isProcessing;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VintasoftImage"/> class
        /// with specified size and pixel format.
        /// </summary>
        public VintasoftImage(int width, int height, PixelFormat pixelFormat)
            : this(VintasoftBitmap.Create(width, height, pixelFormat), true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VintasoftImage"/> class from a bitmap.
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        /// <param name="disposeBitmap"><b>True</b> if the bitmap is disposed with the image.</param>
        public VintasoftImage(VintasoftBitmap bitmap, bool disposeBitmap)
        {
            if (bitmap == null)
                throw new ArgumentNullException(StringTable.ImageParamName());
            _bitmap = bitmap;
            _ownsBitmap = disposeBitmap;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VintasoftImage"/> class
        /// from a <see cref="System.Drawing.Image"/>; the image stays the caller's and shares its
        /// pixels with this image.
        /// </summary>
        public VintasoftImage(Image image)
            : this(new GdiBitmapAdapter(image, false), true)
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the width of the image, in pixels.
        /// </summary>
        public int Width
        {
            get { return _bitmap != null ? _bitmap.Width : _sourceImageInfo.Width; }
        }

        /// <summary>
        /// Gets the height of the image, in pixels.
        /// </summary>
        public int Height
        {
            get { return _bitmap != null ? _bitmap.Height : _sourceImageInfo.Height; }
        }

        /// <summary>
        /// Gets the pixel format of the image.
        /// </summary>
        public PixelFormat PixelFormat
        {
            get { return _bitmap != null ? _bitmap.PixelFormat : _sourceImageInfo.PixelFormat; }
        }

        /// <summary>
        /// Gets the number of bits per pixel.
        /// </summary>
        public int BitsPerPixel
        {
            get { return VintasoftBitmap.GetBitsPerPixel(PixelFormat); }
        }

        /// <summary>
        /// Gets the palette of the image.
        /// </summary>
        public Palette Palette
        {
            get { return _bitmap != null ? _bitmap.Palette : _sourceImageInfo.Palette; }
        }

        /// <summary>
        /// Gets or sets the resolution of the image.
        /// </summary>
        public Resolution Resolution
        {
            get { return _bitmap != null ? _bitmap.Resolution : _sourceImageInfo.Resolution; }
            set
            {
                GetVintasoftBitmap().Resolution = value;
                SetChanged();
            }
        }

        /// <summary>
        /// Gets or sets the rendering settings of the image.
        /// </summary>
        public RenderingSettings RenderingSettings
        {
            get { return _renderingSettings; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                _renderingSettings = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the image is changed after it was loaded.
        /// </summary>
        public bool IsChanged
        {
            get { return _isChanged; }
        }

        /// <summary>
        /// Gets a value indicating whether the pixels of the image are held in memory.
        /// </summary>
        public bool HasBitmapData
        {
            get { return _bitmap != null; }
        }

        /// <summary>
        /// Gets a value indicating whether the image is disposed.
        /// </summary>
        public bool IsDisposed
        {
            get { return _isDisposed; }
        }

        #endregion



        #region Methods

        #region PUBLIC

        /// <summary>
        /// Opens the pixel manipulator of the image.
        /// </summary>
        public PixelManipulator OpenPixelManipulator()
        {
            if (_pixelManipulator != null)
                throw new InvalidOperationException(StringTable.GetPixelManipulatorIsOpenedMessage());
            _pixelManipulator = new PixelManipulator(this);
            return _pixelManipulator;
        }

        /// <summary>
        /// Opens the pixel manipulator of the image (the name the processing commands use).
        /// </summary>
        public PixelManipulator GetPixelManipulator()
        {
            return OpenPixelManipulator();
        }

        /// <summary>
        /// Closes the pixel manipulator of the image.
        /// </summary>
        /// <param name="imageChanged"><b>True</b> if the pixels were changed.</param>
        public void ClosePixelManipulator(bool imageChanged)
        {
            if (_pixelManipulator == null)
                return;
            _pixelManipulator.Close();
            _pixelManipulator = null;
            if (imageChanged)
                SetChanged();
        }

        /// <summary>
        /// Replaces the pixels of the image with specified bitmap.
        /// </summary>
        public void SetImage(VintasoftBitmap bitmap)
        {
            if (bitmap == null)
                throw new ArgumentNullException();
            if (_bitmap != null && _bitmap != bitmap && _ownsBitmap)
                _bitmap.Dispose();
            _bitmap = bitmap;
            _ownsBitmap = true;
            SetChanged();
        }

        /// <summary>
        /// Replaces the pixels of the image with the pixels of specified image, which gives them up.
        /// </summary>
        public void SetImage(VintasoftImage image)
        {
            if (image == null)
                throw new ArgumentNullException();
            SetImage(image.DetachVintasoftBitmap());
            image.Dispose();
        }

        /// <summary>
        /// Returns a copy of the image as <see cref="System.Drawing.Bitmap"/>.
        /// </summary>
        public Bitmap GetAsBitmap()
        {
            return GdiBitmapAdapter.CopyToBitmap(GetVintasoftBitmap(), false);
        }

        /// <summary>
        /// Creates a copy of the image that holds its own pixels.
        /// </summary>
        public object Clone()
        {
            VintasoftBitmap source = GetVintasoftBitmap();
            VintasoftBitmap copy = VintasoftBitmap.Create(source.Width, source.Height, source.Resolution, source.PixelFormat, source.Palette.Clone());
            lock (source)
            {
                IntPtr sourcePixels = source.LockPixels();
                IntPtr copyPixels = copy.LockPixels();
                byte[] row = new byte[Math.Min(Math.Abs(source.Stride), Math.Abs(copy.Stride))];
                for (int y = 0; y < source.Height; y++)
                {
                    System.Runtime.InteropServices.Marshal.Copy(new IntPtr(sourcePixels.ToInt64() + (long)y * source.Stride), row, 0, row.Length);
                    System.Runtime.InteropServices.Marshal.Copy(row, 0, new IntPtr(copyPixels.ToInt64() + (long)y * copy.Stride), row.Length);
                }
                copy.ReleasePixels();
                source.ReleasePixels();
            }
            return new VintasoftImage(copy, true);
        }

        /// <summary>
        /// Releases all resources used by the image.
        /// </summary>
        public void Dispose()
        {
            if (_isDisposed)
                return;
            _isDisposed = true;
            ClosePixelManipulator(false);
            if (_bitmap != null && _ownsBitmap)
                _bitmap.Dispose();
            _bitmap = null;
            ReleaseSource();
        }

        /// <summary>
        /// Converts a GDI+ pixel format to the <see cref="PixelFormat"/>.
        /// </summary>
        public static PixelFormat ConvertPixelFormat(System.Drawing.Imaging.PixelFormat pixelFormat)
        {
            switch (pixelFormat)
            {
                case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
                    return PixelFormat.Indexed1;
                case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
                    return PixelFormat.Indexed4;
                case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                    return PixelFormat.Indexed8;
                case System.Drawing.Imaging.PixelFormat.Format16bppGrayScale:
                    return PixelFormat.Gray16;
                case System.Drawing.Imaging.PixelFormat.Format16bppRgb555:
                    return PixelFormat.Bgr555;
                case System.Drawing.Imaging.PixelFormat.Format16bppRgb565:
                    return PixelFormat.Bgr565;
                case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                    return PixelFormat.Bgr24;
                case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
                    return PixelFormat.Bgr32;
                case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                    return PixelFormat.Bgra32;
                case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
                    return PixelFormat.Bgr48;
                case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
                case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
                    return PixelFormat.Bgra64;
                default:
                    return PixelFormat.Undefined;
            }
        }

        /// <summary>
        /// Converts a <see cref="PixelFormat"/> to the GDI+ pixel format.
        /// </summary>
        public static System.Drawing.Imaging.PixelFormat ConvertPixelFormat(PixelFormat pixelFormat)
        {
            switch (pixelFormat)
            {
                case PixelFormat.BlackWhite:
                case PixelFormat.Indexed1:
                    return System.Drawing.Imaging.PixelFormat.Format1bppIndexed;
                case PixelFormat.Indexed4:
                    return System.Drawing.Imaging.PixelFormat.Format4bppIndexed;
                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                    return System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
                case PixelFormat.Gray16:
                    return System.Drawing.Imaging.PixelFormat.Format16bppGrayScale;
                case PixelFormat.Bgr555:
                    return System.Drawing.Imaging.PixelFormat.Format16bppRgb555;
                case PixelFormat.Bgr565:
                    return System.Drawing.Imaging.PixelFormat.Format16bppRgb565;
                case PixelFormat.Bgr24:
                    return System.Drawing.Imaging.PixelFormat.Format24bppRgb;
                case PixelFormat.Bgr32:
                    return System.Drawing.Imaging.PixelFormat.Format32bppRgb;
                case PixelFormat.Bgra32:
                    return System.Drawing.Imaging.PixelFormat.Format32bppArgb;
                case PixelFormat.Bgr48:
                    return System.Drawing.Imaging.PixelFormat.Format48bppRgb;
                case PixelFormat.Bgra64:
                    return System.Drawing.Imaging.PixelFormat.Format64bppArgb;
                default:
                    return System.Drawing.Imaging.PixelFormat.Undefined;
            }
        }

        #endregion


        #region INTERNAL

        /// <summary>
        /// Returns the bitmap of the image; decodes the image from its source first if needed.
        /// </summary>
        internal VintasoftBitmap GetVintasoftBitmap()
        {
            if (_isDisposed)
                throw new ObjectDisposedException(GetType().Name);
            lock (this)
            {
                if (_bitmap == null)
                    DecodeFromSource();
                return _bitmap;
            }
        }

        /// <summary>
        /// Takes the bitmap away from this image, so that the image no longer disposes it.
        /// </summary>
        internal VintasoftBitmap DetachVintasoftBitmap()
        {
            VintasoftBitmap bitmap = GetVintasoftBitmap();
            _ownsBitmap = false;
            return bitmap;
        }

        /// <summary>
        /// Prepares rendering settings for this image: empty settings get the image resolution.
        /// </summary>
        internal void PrepareRenderingSettings(RenderingSettings renderingSettings)
        {
            if (renderingSettings.Resolution.IsEmpty())
                renderingSettings.Resolution = Resolution;
        }

        /// <summary>
        /// Returns the bitmap of the image for use with specified rendering settings.
        /// </summary>
        internal VintasoftBitmap AcquireBitmap(RenderingSettings renderingSettings)
        {
            return GetVintasoftBitmap();
        }

        /// <summary>
        /// Releases the bitmap returned by <see cref="AcquireBitmap"/>.
        /// </summary>
        internal void ReleaseBitmap(RenderingSettings renderingSettings)
        {
        }

        /// <summary>
        /// Gets a value indicating whether a processing command works on the image.
        /// </summary>
        internal bool IsProcessing
        {
            get { return _isProcessing; }
        }

        /// <summary>
        /// Marks the image as being processed.
        /// </summary>
        internal void BeginProcessing()
        {
            _isProcessing = true;
        }

        /// <summary>
        /// Marks the end of the processing of the image.
        /// </summary>
        /// <param name="isChanged"><b>True</b> if the processing changed the image.</param>
        internal void EndProcessing(bool isChanged)
        {
            _isProcessing = false;
            if (isChanged)
                SetChanged();
        }

        /// <summary>
        /// Raises the <see cref="Saving"/> event.
        /// </summary>
        public void RaiseSaving(ImageSavingEventArgs e)
        {
            if (Saving != null)
                Saving(this, e);
        }

        /// <summary>
        /// Raises the <see cref="Saved"/> event.
        /// </summary>
        public void RaiseSaved(ImageEventArgs e)
        {
            if (Saved != null)
                Saved(this, e);
        }

        /// <summary>
        /// Raises the <see cref="SavingFinished"/> event.
        /// </summary>
        public void RaiseSavingFinished(EventArgs e)
        {
            if (SavingFinished != null)
                SavingFinished(this, e);
        }

        /// <summary>
        /// Decodes the bitmap of the image from the image source (see VintasoftImage.Sources.cs).
        /// </summary>
        partial void DecodeFromSource();

        /// <summary>
        /// Releases the image source (see VintasoftImage.Sources.cs).
        /// </summary>
        partial void ReleaseSource();

        /// <summary>
        /// Marks the image as changed.
        /// </summary>
        void SetChanged()
        {
            _isChanged = true;
            if (Changed != null)
                Changed(this, new ImageChangedEventArgs(this));
        }

        #endregion

        #endregion



        #region Events

        /// <summary>
        /// Occurs when the image is changed.
        /// </summary>
        public event EventHandler<ImageChangedEventArgs> Changed;

        /// <summary>
        /// Occurs when the image is about to be saved.
        /// </summary>
        public event EventHandler<ImageSavingEventArgs> Saving;

        /// <summary>
        /// Occurs when the image is saved.
        /// </summary>
        public event EventHandler<ImageEventArgs> Saved;

        /// <summary>
        /// Occurs when the saving of the image is finished (saved, cancelled or failed).
        /// </summary>
        public event EventHandler SavingFinished;

        #endregion

    }
}
