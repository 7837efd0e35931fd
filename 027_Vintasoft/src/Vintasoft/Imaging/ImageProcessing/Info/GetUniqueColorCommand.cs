using System;
using System.Drawing;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

using Vintasoft.Imaging.ImageColors;

using ColorBase = Vintasoft.Imaging.ImageColors.ColorBase;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Processes all pixels of the image and, if all the pixels have same color, returns the color.
    /// </summary>
    public class GetUniqueColorCommand : ProcessingCommandWithRegion
    {

        #region Fields

        /// <summary>
        /// Defines the supported pixel formats for this filter.
        /// </summary>
        static readonly ReadOnlyCollection<PixelFormat> _supportedPixelFormats;

        /// <summary>
        /// Determines whether one color is detected in image.
        /// </summary>
        bool _isColorDetected;

        /// <summary>
        /// Unique color of image.
        /// </summary>
        ColorBase _color;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes static instance of <see cref="GetUniqueColorCommand"/> class.
        /// </summary>
        static GetUniqueColorCommand()
        {
            // Only 1-, 4- and 8-bit and 24/32-bit formats are listed. Any other format throws
            // NotImplementedException in ProcessImageInPlace.
            List<PixelFormat> supportedPixelFormats = new List<PixelFormat>();
            supportedPixelFormats.Add(PixelFormat.BlackWhite);
            supportedPixelFormats.Add(PixelFormat.Indexed1);
            supportedPixelFormats.Add(PixelFormat.Indexed4);
            supportedPixelFormats.Add(PixelFormat.Indexed8);
            supportedPixelFormats.Add(PixelFormat.Gray8);
            supportedPixelFormats.Add(PixelFormat.Bgr24);
            supportedPixelFormats.Add(PixelFormat.Bgr32);
            supportedPixelFormats.Add(PixelFormat.Bgra32);

            _supportedPixelFormats = supportedPixelFormats.AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GetUniqueColorCommand"/> class.
        /// </summary>
        public GetUniqueColorCommand()
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of processing command.
        /// </summary>
        /// <value>
        /// The name of processing command.
        /// </value>
        public override string Name
        {
            get
            {
                return CultureHelper.StringTable.GetUniqueColorCommandName();
            }
        }

        /// <summary>
        /// Gets a collection of supported pixel formats of input image.
        /// </summary>
        /// <value>
        /// The collection of pixel formats of input image.
        /// </value>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return _supportedPixelFormats;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="ProcessImage"/> method can modify an input image.
        /// </summary>
        /// <value>
        ///   <see langword="true" /> if the <see cref="ProcessImage"/> method can modify an input image;
        ///   otherwise, <see langword="false" />.
        /// </value>
        public override bool CanModifyImage
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets an value indicating whether one color is detected in an image.
        /// </summary>
        /// <value>
        ///   <see langword="true" /> if one color is detected in an image;
        ///   otherwise, <see langword="false" />.
        /// </value>
        [Browsable(false)]
        public bool IsColorDetected
        {
            get
            {
                return _isColorDetected;
            }
        }

        /// <summary>
        /// Gets the unique color of image.
        /// </summary>
        /// <value>
        /// The color of image.
        /// </value>
        [Browsable(false)]
        public ColorBase Color
        {
            get
            {
                return _color;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the pixel format of resulting image.
        /// </summary>
        /// <param name="inputPixelFormat">The pixel format of input image.</param>
        /// <returns>
        /// The pixel format of resulting image.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            GetUniqueColorCommand clone = new GetUniqueColorCommand();
            CopyTo(clone);

            return clone;
        }

        #endregion



        #region Protected methods

        /// <summary>
        /// Finds the one color in image.
        /// </summary>
        /// <param name="image">An image to process.</param>
        /// <returns>
        /// <see langword="true"/> if <b>ProcessImage</b> method can process the final image,
        /// i.e. this filter is the last;
        /// otherwise, <see langword="false"/>.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            System.Drawing.Rectangle roi = GetSafeRegionOfInterest(image);
            ColorBase color = null;
            switch (image.PixelFormat)
            {
                case PixelFormat.Indexed1:
                case PixelFormat.BlackWhite:
                    color = GetColorFromImageBW(image, roi);
                    break;

                case PixelFormat.Indexed4:
                    color = GetColorFromImageIndexed4(image, roi);
                    break;

                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                    color = GetColorFromImageIndexed8(image, roi);
                    break;

                case PixelFormat.Bgr24:
                case PixelFormat.Bgr32:
                    {
                        int bytesPerPixel = (image.PixelFormat == PixelFormat.Bgr24) ? 3 : 4;
                        color = GetColorFromImageRgb(image, roi, bytesPerPixel);
                    }
                    break;

                case PixelFormat.Bgra32:
                    color = GetColorFromImageArgb(image, roi);
                    break;

                default:
                    throw new NotImplementedException();
            }

            // A null color means at least two different pixel values were found. IsColorDetected
            // is derived from it.
            _color = color;
            _isColorDetected = (color != null);

            if (Results != null)
                Results.Add(new GetUniqueColorCommandResult(_isColorDetected, _color));

            return false;
        }

        #endregion



        #region Private methods

        /// <summary>
        /// Finds the one color in Bgr24 / Bgr32 image.
        /// </summary>
        /// <param name="image">Image.</param>
        /// <param name="roi">ROI of image.</param>
        /// <param name="bytesPerPixel">This is 3 if <see cref="PixelFormat.Bgr24"/> and 4 if <see cref="PixelFormat.Bgr32"/>.</param>
        /// <returns>Detected color or <see langword="null"/> if there are more then one color.</returns>
        private ColorBase GetColorFromImageRgb(VintasoftImage image, Rectangle roi, int bytesPerPixel)
        {
            PixelManipulator pixelManipulator = image.GetPixelManipulator();
            pixelManipulator.LockPixels(roi, BitmapLockMode.Read);
            try
            {
                int widthBytes = roi.Width * bytesPerPixel;
                byte[] pixels = new byte[widthBytes];
                int height = roi.Height;

                // first pixel
                byte b0 = 0;
                byte g0 = 0;
                byte r0 = 0;
                for (int y = 0; y < height; y++)
                {
                    pixelManipulator.ReadRowDataUnsafe(y, pixels, 0, widthBytes);

                    // 1st pixel processing
                    if (y == 0)
                    {
                        b0 = pixels[0];
                        g0 = pixels[1];
                        r0 = pixels[2];
                    }

                    // Stepping by bytesPerPixel skips the fourth byte of Bgr32, so that byte is
                    // never compared.
                    for (int x = 0; x < widthBytes; x += bytesPerPixel)
                    {
                        if (pixels[x] != b0 ||
                            pixels[x + 1] != g0 ||
                            pixels[x + 2] != r0)
                            return null;
                    }
                }
                // Bytes are stored B, G, R, so they are reordered for the color constructor.
                return new Rgb24Color(r0, g0, b0);
            }
            finally
            {
                pixelManipulator.UnlockPixels();
                image.ClosePixelManipulator(false);
            }
        }

        /// <summary>
        /// Finds the one color in Bgra32 image.
        /// </summary>
        /// <param name="image">Image.</param>
        /// <param name="roi">ROI of image.</param>
        /// <returns>Detected color or <see langword="null"/> if there are more then one color.</returns>
        private ColorBase GetColorFromImageArgb(VintasoftImage image, Rectangle roi)
        {
            PixelManipulator pixelManipulator = image.GetPixelManipulator();
            pixelManipulator.LockPixels(roi, BitmapLockMode.Read);
            try
            {
                int widthBytes = roi.Width * 4;
                byte[] pixels = new byte[widthBytes];
                int height = roi.Height;

                // first pixel
                byte b0 = 0;
                byte g0 = 0;
                byte r0 = 0;
                byte a0 = 0;
                for (int y = 0; y < height; y++)
                {
                    pixelManipulator.ReadRowDataUnsafe(y, pixels, 0, widthBytes);

                    // 1st pixel processing
                    if (y == 0)
                    {
                        b0 = pixels[0];
                        g0 = pixels[1];
                        r0 = pixels[2];
                        a0 = pixels[3];
                    }

                    for (int x = 0; x < widthBytes; x += 4)
                    {
                        // Alpha is compared as well, so pixels that differ only in transparency
                        // are not one color.
                        if (pixels[x] != b0 ||
                            pixels[x + 1] != g0 ||
                            pixels[x + 2] != r0 ||
                            pixels[x + 3] != a0)
                            return null;
                    }
                }
                return new Argb32Color(a0, r0, g0, b0);
            }
            finally
            {
                pixelManipulator.UnlockPixels();
                image.ClosePixelManipulator(false);
            }
        }

        /// <summary>
        /// Finds the one color in Gray8 / Indexed8 image.
        /// </summary>
        /// <param name="image">Image.</param>
        /// <param name="roi">ROI of image.</param>
        /// <returns>Detected color or <see langword="null"/> if there are more then one color.</returns>
        private ColorBase GetColorFromImageIndexed8(VintasoftImage image, Rectangle roi)
        {
            PixelManipulator pixelManipulator = image.GetPixelManipulator();
            pixelManipulator.LockPixels(roi, BitmapLockMode.Read);
            try
            {
                int widthBytes = roi.Width;
                byte[] pixels = new byte[widthBytes];
                int height = roi.Height;

                // first pixel
                byte color0 = 0;
                for (int y = 0; y < height; y++)
                {
                    pixelManipulator.ReadRowDataUnsafe(y, pixels, 0, widthBytes);

                    // 1st pixel processing
                    if (y == 0)
                    {
                        color0 = pixels[0];
                    }

                    for (int x = 0; x < widthBytes; x++)
                    {
                        // Indexed8 compares indices, so two indices with equal palette colors
                        // still count as different.
                        if (pixels[x] != color0)
                        {
                            return null;
                        }
                    }
                }
                return new IndexedColor(image.Palette, color0);
            }
            finally
            {
                pixelManipulator.UnlockPixels();
                image.ClosePixelManipulator(false);
            }
        }

        /// <summary>
        /// Finds the one color in Indexed4 image.
        /// </summary>
        /// <param name="image">Image.</param>
        /// <param name="roi">ROI of image.</param>
        /// <returns>Detected color or <see langword="null"/> if there are more then one color.</returns>
        private ColorBase GetColorFromImageIndexed4(VintasoftImage image, Rectangle roi)
        {
            PixelManipulator pixelManipulator = image.GetPixelManipulator();
            pixelManipulator.LockPixels(roi, BitmapLockMode.Read);
            try
            {
                // Two pixels per byte, high nibble first. For example, width 5 gives 3 bytes: 2
                // full bytes plus one byte whose high nibble is the fifth pixel.
                int widthBytes = (int)Math.Ceiling((double)roi.Width / 2);
                int widthBytesSemiComplete = widthBytes - 1;
                bool lostPixel = false;

                if (roi.Width % 2 == 0)
                    widthBytesSemiComplete++;
                else
                    lostPixel = true;

                byte[] pixels = new byte[widthBytes];
                int height = roi.Height;

                // first pixel
                int color0 = 0;
                byte uniqueValue = 0;
                for (int y = 0; y < height; y++)
                {
                    pixelManipulator.ReadRowDataUnsafe(y, pixels, 0, widthBytes);

                    // 1st pixel processing
                    if (y == 0)
                    {
                        color0 = (pixels[0] & 0xF0) >> 4;
                        // A full byte matches only when both nibbles equal color0. For example,
                        // color0 = 3 gives 0x33.
                        uniqueValue = (byte)((color0) | ((color0) << 4));
                    }

                    int x;
                    for (x = 0; x < widthBytesSemiComplete; x++)
                    {
                        if (uniqueValue != pixels[x])
                        {
                            return null;
                        }
                    }
                    if (lostPixel)
                    {
                        // For odd widths the last byte is partly padding, so only its high nibble
                        // is compared.
                        if (((pixels[x] & 0xF0) >> 4) != color0)
                        {
                            return null;
                        }
                    }
                }

                return new IndexedColor(image.Palette, (byte)color0);
            }
            finally
            {
                pixelManipulator.UnlockPixels();
                image.ClosePixelManipulator(false);
            }
        }

        /// <summary>
        /// Finds the one color in Indexed1 / BlackWhite image.
        /// </summary>
        /// <param name="image">Image.</param>
        /// <param name="roi">ROI of image.</param>
        /// <returns>Detected color or <c>null</c> if there are more then one color.</returns>
        private ColorBase GetColorFromImageBW(VintasoftImage image, Rectangle roi)
        {
            PixelManipulator pixelManipulator = image.GetPixelManipulator();
            pixelManipulator.LockPixels(roi, BitmapLockMode.Read);
            try
            {
                // Eight pixels per byte, most significant bit first. For example, width 10 gives 2
                // bytes: 1 full byte and 2 tail bits.
                int widthBytes = (int)Math.Ceiling((double)roi.Width / 8);
                int widthBytesSemiComplete = widthBytes - 1;

                if (roi.Width % 8 == 0)
                    widthBytesSemiComplete++;

                // Number of pixels in the partial last byte, 0..7. It is 0 when the width is a
                // multiple of 8.
                int lostTailBytes = roi.Width - (widthBytesSemiComplete * 8);

                byte step = 7;
                byte[] pixels = new byte[widthBytes];
                int height = roi.Height;

                // first pixel
                int color0 = 0;
                byte uniqueValue = 0;

                int color;
                for (int y = 0; y < height; y++)
                {
                    pixelManipulator.ReadRowDataUnsafe(y, pixels, 0, widthBytes);
                    // 1st pixel processing
                    if (y == 0)
                    {
                        // The first pixel is bit 7 of the first byte.
                        color0 = (pixels[0] & 128) >> 7;
                        if (color0 == 0)
                            uniqueValue = 0;
                        else
                            uniqueValue = 255;
                    }

                    int x;
                    for (x = 0; x < widthBytesSemiComplete; x++)
                    {
                        if (uniqueValue != pixels[x])
                        {
                            return null;
                        }
                    }

                    // The bit position restarts at the top bit for each row's tail byte.
                    step = 7;
                    for (int i = 0; i < lostTailBytes; i++)
                    {
                        color = (pixels[x] & 1 << step) >> step;
                        if (color != color0)
                            return null;
                        --step;
                    }
                }
                return new IndexedColor(image.Palette, (byte)color0);
            }
            finally
            {
                pixelManipulator.UnlockPixels();
                image.ClosePixelManipulator(false);
            }
        }

        #endregion

    }

}
