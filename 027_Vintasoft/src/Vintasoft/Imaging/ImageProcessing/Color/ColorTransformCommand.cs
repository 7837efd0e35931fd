using System;
using System.Drawing;

using Vintasoft.Imaging.ColorManagement;

namespace Vintasoft.Imaging.ImageProcessing.Color
{
    /// <summary>
    /// Applies a color transform to the colors of an image (to the palette of a palette image).
    /// </summary>
    public class ColorTransformCommand : ProcessingCommandBase
    {

        #region Fields

        ColorTransform _colorTransform;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorTransformCommand"/> class.
        /// </summary>
        /// <param name="colorTransform">The color transform.</param>
        public ColorTransformCommand(ColorTransform colorTransform)
        {
            // A null transform is rejected here, so ProcessImageInPlace, TransformPalette and
            // Clone need no check. Clone hands over _colorTransform as is.
            if (colorTransform == null)
                throw new ArgumentNullException("colorTransform");
            _colorTransform = colorTransform;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public override string Name
        {
            get { return "Color transform"; }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the pixel format of the processed image: the command keeps the pixel format.
        /// </summary>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a copy of the command.
        /// </summary>
        public override object Clone()
        {
            ColorTransformCommand command = new ColorTransformCommand(_colorTransform);
            CopyTo(command);
            return command;
        }

        /// <summary>
        /// Transforms the colors of the image.
        /// </summary>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            int bytesPerPixel;
            int channelCount;
            bool is16Bit = false;
            switch (image.PixelFormat)
            {
                // Palette formats transform only the palette entries; pixel indices stay as they
                // are. This path raises no progress events and always returns true.
                case PixelFormat.Indexed1:
                case PixelFormat.Indexed4:
                case PixelFormat.Indexed8:
                case PixelFormat.BlackWhite:
                    return TransformPalette(image.Palette);
                case PixelFormat.Gray8:
                    bytesPerPixel = 1; channelCount = 1;
                    break;
                case PixelFormat.Gray16:
                    bytesPerPixel = 2; channelCount = 1; is16Bit = true;
                    break;
                case PixelFormat.Bgr24:
                    bytesPerPixel = 3; channelCount = 3;
                    break;
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                    // Bgr32 and Bgra32 carry 3 color channels in 4 bytes. The fourth byte never
                    // reaches the transform and stays in the row as read.
                    bytesPerPixel = 4; channelCount = 3;
                    break;
                case PixelFormat.Bgr48:
                    bytesPerPixel = 6; channelCount = 3; is16Bit = true;
                    break;
                case PixelFormat.Bgra64:
                    // Bgra64 uses 6 of its 8 bytes for color; the 2 alpha bytes stay untouched.
                    bytesPerPixel = 8; channelCount = 3; is16Bit = true;
                    break;
                default:
                    throw new ImageProcessingException(RestartState.UnsupportedPixelFormat, Name, image.PixelFormat);
            }

            int width = image.Width;
            int height = image.Height;
            int channelSize = is16Bit ? 2 : 1;
            // Bgr48 gives 3 * 2 = 6 bytes per color, which equals bytesPerPixel. Bgra64 also gives
            // 6, against 8 bytes per pixel.
            int colorSize = channelCount * channelSize;
            byte[] colors = new byte[width * colorSize];
            byte[] transformedColors = new byte[width * colorSize];

            PixelManipulator manipulator = image.GetPixelManipulator();
            manipulator.LockBitmapPixels(new Rectangle(0, 0, width, height), BitmapLockMode.ReadWrite, image.PixelFormat);
            // Stride can be negative, so its absolute value sizes a buffer that holds a full row
            // with padding.
            byte[] row = new byte[Math.Abs(manipulator.Stride)];
            bool success = true;
            for (int y = 0; y < height; y++)
            {
                manipulator.ReadRowData(y, row);
                // the color channels of each pixel are gathered without the alpha channel
                for (int x = 0; x < width; x++)
                    Array.Copy(row, x * bytesPerPixel, colors, x * colorSize, colorSize);
                // Width is the number of colors, not bytes.
                if (is16Bit)
                    _colorTransform.Transform16bitVector(colors, 0, width, transformedColors, 0);
                else
                    _colorTransform.Transform8bitVector(colors, 0, width, transformedColors, 0);
                for (int x = 0; x < width; x++)
                    Array.Copy(transformedColors, x * colorSize, row, x * bytesPerPixel, colorSize);
                manipulator.WriteRowData(y, row);

                // With height 4, the first row reports 25 and the last reports 100. A false result
                // stops the loop. Rows already written stay transformed, and the method returns
                // false.
                if (!RaiseProgress(100f * (y + 1) / height, true))
                {
                    success = false;
                    break;
                }
            }
            manipulator.UnlockPixels();
            image.ClosePixelManipulator(true);
            return success;
        }

        /// <summary>
        /// Transforms the colors of a palette.
        /// </summary>
        bool TransformPalette(Palette palette)
        {
            int colorCount = palette.ColorCount;
            // Each entry is ARGB with blue in the low byte. 0x80FF4020 splits into b 0x20, g 0x40,
            // r 0xFF.
            int[] colors = palette.GetAsArray();
            byte[] bgrColors = new byte[colorCount * 3];
            for (int i = 0; i < colorCount; i++)
            {
                bgrColors[3 * i] = (byte)colors[i];
                bgrColors[3 * i + 1] = (byte)(colors[i] >> 8);
                bgrColors[3 * i + 2] = (byte)(colors[i] >> 16);
            }
            byte[] transformedColors = new byte[colorCount * 3];
            _colorTransform.Transform8bitVector(bgrColors, 0, colorCount, transformedColors, 0);
            for (int i = 0; i < colorCount; i++)
                colors[i] = (int)(colors[i] & 0xFF000000) | (transformedColors[3 * i + 2] << 16) | (transformedColors[3 * i + 1] << 8) | transformedColors[3 * i];
            palette.SetColors(colors);
            return true;
        }

        #endregion
    }
}
