using System;
using ColorConversion;

namespace Vintasoft.Imaging.Codecs.Decoders
{
    /// <summary>
    /// Contains general image information that is necessary for decoding.
    /// </summary>
    public class ImageInfo
    {

        #region Fields

        /// <summary>
        /// Shared instance with all fields at defaults and a null palette, returned by Empty.
        /// Callers must not modify it through SetFromBitmap or the other setters.
        /// </summary>
        static ImageInfo _undefinedImageInfo = new ImageInfo();

        int _width;
        int _height;
        Palette _palette;
        PixelFormat _pixelFormat;
        Resolution _resolution;

        BitmapChannelsFormat _colorChannelsFormat;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="ImageInfo"/> class.
        /// </summary>
        /// <param name="width">The width of a bitmap that should be decoded.</param>
        /// <param name="height">The height of a bitmap that should be decoded.</param>
        /// <param name="bitsPerPixel">The number of bits per one pixel.</param>
        /// <param name="palette">The palette of a bitmap that should be decoded.</param>
        /// <param name="resolution">The resolution of a bitmap, that should be decoded.</param>
        public ImageInfo(int width, int height, int bitsPerPixel, Palette palette, Resolution resolution)
            : this(width, height, palette, resolution)
        {
            // Uses _palette set by the chained constructor, so a palette with colors can change
            // the pixel format before the channel format is derived from it.
            SetPixelFormat(VintasoftBitmap.GetPixelFormat(bitsPerPixel));
            _colorChannelsFormat = BitmapChannelsFormat.FromPixelFormat(_pixelFormat);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ImageInfo"/> class.
        /// </summary>
        /// <param name="width">The width of a bitmap that should be decoded.</param>
        /// <param name="height">The height of a bitmap that should be decoded.</param>
        /// <param name="pixelFormat">The pixel format of bitmap that should be decoded.</param>
        /// <param name="palette">The palette of a bitmap that should be decoded.</param>
        /// <param name="resolution">The resolution of a bitmap, that should be decoded.</param>
        public ImageInfo(int width, int height, PixelFormat pixelFormat, Palette palette, Resolution resolution)
            : this(width, height, palette, resolution)
        {
            SetPixelFormat(pixelFormat);
            _colorChannelsFormat = BitmapChannelsFormat.FromPixelFormat(_pixelFormat);
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ImageInfo"/> class.
        /// </summary>
        /// <param name="width">The width of a bitmap that should be decoded.</param>
        /// <param name="height">The height of a bitmap that should be decoded.</param>
        /// <param name="channelsFormat">The color channels format of bitmap that should be decoded.</param>
        /// <param name="palette">The palette of a bitmap that should be decoded.</param>
        /// <param name="resolution">The resolution of a bitmap, that should be decoded.</param>
        public ImageInfo(int width, int height, BitmapChannelsFormat channelsFormat, Palette palette, Resolution resolution)
            : this(width, height, palette, resolution)
        {
            // Only the channels format is known here; PixelFormat stays Undefined and BitsPerPixel
            // comes from the channels format.
            _pixelFormat = Vintasoft.Imaging.PixelFormat.Undefined;
            _colorChannelsFormat = channelsFormat;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ImageInfo"/> class.
        /// </summary>
        /// <param name="bitmap">The input bitmap.</param>
        public ImageInfo(VintasoftBitmap bitmap)
        {
            SetFromBitmap(bitmap);
        }


        internal ImageInfo()
        {
        }

        ImageInfo(int width, int height, Palette palette, Resolution resolution)
        {
            // Every public value-based constructor needs a palette. Pass an empty Palette for
            // formats without indexed colors.
            if (palette == null)
                throw new ArgumentNullException(StringTable.ArgumentNullException_PaletteIsNull);
            
            _width = width;
            _height = height;
            _palette = palette;
            _resolution = resolution;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the width of a bitmap, that should be decoded.
        /// </summary>
        public int Width
        {
            get
            {
                return _width;
            }
        }

        /// <summary>
        /// Gets the height of a bitmap, that should be decoded.
        /// </summary>
        public int Height
        {
            get
            {
                return _height;
            }
        }

        /// <summary>
        /// Gets the number of bits per pixel of bitmap, that should be decoded.
        /// </summary>
        public int BitsPerPixel
        {
            get
            {
                return _colorChannelsFormat.BitsPerPixel;
            }
        }

        /// <summary>
        /// Gets the palette of a bitmap, that should be decoded.
        /// </summary>
        public Palette Palette
        {
            get
            {
                return _palette;
            }
        }

        /// <summary>
        /// Gets the pixel format of bitmap that should be decoded.
        /// </summary>
        public PixelFormat PixelFormat
        {
            get
            {
                return _pixelFormat;
            }
        }

        /// <summary>
        /// Gets the resolution of a bitmap, that should be decoded.
        /// </summary>
        public Resolution Resolution
        {
            get
            {
                return _resolution;
            }
        }

        /// <summary>
        /// Gets the color channels format.
        /// </summary>
        public BitmapChannelsFormat ColorChannelsFormat
        {
            get
            {
                return _colorChannelsFormat;
            }
        }

        #endregion



        #region Methods

        internal static ImageInfo Empty
        {
            get
            {
                return _undefinedImageInfo;
            }
        }


        internal void SetFromBitmap(VintasoftBitmap bitmap)
        {
            _width = bitmap.Width;
            _height = bitmap.Height;
            // The palette is copied, so later changes to the bitmap do not affect this info.
            _palette = new Palette(bitmap.GetPalette());
            _resolution = bitmap.GetResolution();
            SetPixelFormat(bitmap.PixelFormat);
            // The channels format is taken from the bitmap as is, not derived from the pixel
            // format the palette may have adjusted.
            _colorChannelsFormat = bitmap.ChannelsFormat;
        }

        internal void SetPixelFormat(PixelFormat pixelFormat)
        {
            _pixelFormat = pixelFormat;

            if (_pixelFormat != Vintasoft.Imaging.PixelFormat.Undefined)
            {
                // A palette with colors can change the requested pixel format to one compatible
                // with it; Undefined is kept as is.
                if (_palette != null && _palette.ColorCount > 0)
                    _pixelFormat = _palette.GetCompatiblePixelFormat(_pixelFormat);
            }
        }

        internal void SetResolution(Resolution resolution)
        {
            _resolution = resolution;
        }

        #endregion

    }
}
