using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing.Color
{
    /// <summary>
    /// Blends a color into each pixel of an image with the specified <see cref="ImageProcessing.BlendingMode"/>:
    /// the pixel is the backdrop and the color is the blended layer; alpha stays as it is.
    /// </summary>
    public class ColorBlendCommand : ProcessingCommandBase
    {

        #region Fields

        BlendingMode _blendingMode;

        System.Drawing.Color _color;

        #endregion



        #region Constructors

        public ColorBlendCommand(BlendingMode blendingMode, System.Drawing.Color color)
        {
            _blendingMode = blendingMode;
            _color = color;
        }

        #endregion



        #region Properties

        public override string Name
        {
            get { return "Color blend"; }
        }

        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get { return new ReadOnlyCollection<PixelFormat>(new List<PixelFormat> { PixelFormat.Bgr24, PixelFormat.Bgr32, PixelFormat.Bgra32 }); }
        }

        #endregion



        #region Methods

        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            return IsPixelFormatSupported(inputPixelFormat) ? inputPixelFormat : PixelFormat.Undefined;
        }

        public override object Clone()
        {
            ColorBlendCommand command = new ColorBlendCommand(_blendingMode, _color);
            CopyTo(command);
            return command;
        }

        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // Anything that is not Bgr24 is taken as 4 bytes per pixel. This holds only while
            // SupportedPixelFormats lists Bgr24, Bgr32 and Bgra32. A new format added there must
            // be handled here too.
            int bytesPerPixel = image.PixelFormat == PixelFormat.Bgr24 ? 3 : 4;
            int width = image.Width;
            // The row buffer covers pixel bytes only, without stride padding: width 100 in Bgr24
            // gives 300 bytes.
            int length = width * bytesPerPixel;
            bool nonSeparable = BlendingMath.IsNonSeparableMode(_blendingMode);
            byte[] row = new byte[length];
            // the pixels as b, g, r (and a) bytes, and the color laid out the same way
            byte[] pixels4 = new byte[width * 4];
            byte[] color4 = new byte[width * 4];
            // The color is the same for every pixel, so this buffer is filled once and reused for
            // every row.
            for (int i = 0; i < color4.Length; i += 4)
            {
                color4[i] = _color.B;
                color4[i + 1] = _color.G;
                color4[i + 2] = _color.R;
                color4[i + 3] = 255;
            }
            PixelManipulator pixels = image.OpenPixelManipulator();
            pixels.LockPixels(new Rectangle(0, 0, width, image.Height), BitmapLockMode.ReadWrite);
            try
            {
                for (int y = 0; y < image.Height; y++)
                {
                    pixels.ReadRowData(y, row, 0, length);
                    for (int x = 0, i = 0; x < width; x++, i += bytesPerPixel)
                    {
                        pixels4[x * 4] = row[i];
                        pixels4[x * 4 + 1] = row[i + 1];
                        pixels4[x * 4 + 2] = row[i + 2];
                    }
                    // Non-separable modes mix the three channels of a pixel, so they need whole
                    // 4-byte pixels. Separable modes work on each sample alone. Both write their
                    // result into pixels4, which is copied back below. The length passed is in
                    // bytes (width * 4).
                    if (nonSeparable)
                        BlendingMath.BlendNonSeparableRgba(_blendingMode, pixels4, color4, pixels4.Length);
                    else
                        BlendingMath.BlendSamples(_blendingMode, pixels4, color4, pixels4.Length);
                    // alpha (or the unused fourth byte) is written back unchanged
                    for (int x = 0, i = 0; x < width; x++, i += bytesPerPixel)
                    {
                        row[i] = pixels4[x * 4];
                        row[i + 1] = pixels4[x * 4 + 1];
                        row[i + 2] = pixels4[x * 4 + 2];
                    }
                    pixels.WriteRowData(y, row, 0, length);
                }
            }
            finally
            {
                // Unlocking and closing run in finally, so the image is released even when
                // blending throws. The loop reports no progress, and the method always returns
                // true.
                pixels.UnlockPixels();
                image.ClosePixelManipulator(true);
            }
            return true;
        }

        #endregion

    }
}
