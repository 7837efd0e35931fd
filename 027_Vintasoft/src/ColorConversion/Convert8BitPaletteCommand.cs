/*
 * Converts an image to 8 bits per pixel with a palette of at most 256 colors. ProcessImageInPlace
 * picks a path by pixel format: 1-bit images are expanded by Convert1BitImage, 4-bit images go to
 * Convert4BitImage, and other formats are quantized by QuantizeImage when no palette is set, or
 * mapped onto the set palette by ConvertUsingPalette. Every constructor calls SetPalette, which
 * stores the palette and splits it into the red, green and blue arrays used by the nearest-color
 * search. Convert1BitImage and ConvertUsingPalette fill a new Indexed8 image row by row, raising
 * progress from 10 upwards, and swap it into the source only when no row was cancelled.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    /// <summary>
    /// Performs the color quantization of image to 8 bit per pixel.
    /// </summary>
    internal partial class Convert8BitPaletteCommand : ProcessingCommandBase
    {
        #region Fields

        /// <summary>
        /// Parallel channel tables built by SetPalette: entry i holds one channel of palette color
        /// i. All three are null while no palette is set.
        /// </summary>
        Byte[] paletteRed;
        Byte[] paletteGreen;
        Byte[] paletteBlue;
        
        /// <summary>
        /// When null, formats other than 1 and 4 bits are quantized with quantizationMethod;
        /// otherwise pixels are mapped to the nearest entry of this palette.
        /// </summary>
        Palette quantizationPalette;
        bool dithering = false;

        int lastColorIndex = -1;

        ColorQuantizationMethod quantizationMethod = ColorQuantizationMethod.AdvancedMedianCut;
        #endregion



        #region Constructors

        internal Convert8BitPaletteCommand(ColorQuantizationMethod colorQuantizationMethod)
        {
            // A null palette clears the channel tables, so ProcessImageInPlace takes the
            // QuantizeImage path for formats other than 1 and 4 bits.
            SetPalette(null);
            quantizationMethod = colorQuantizationMethod;
        }

        // creates a command
        internal Convert8BitPaletteCommand()
        {
            SetPalette(null);
        }
        // creates a command
        internal Convert8BitPaletteCommand(Palette pal)
        {
            SetPalette(pal);
        }
        // creates a command
        internal Convert8BitPaletteCommand(Palette pal, bool useDithering)
        {
            SetPalette(pal);
            SetDithering(useDithering);
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of command.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override string Name
        {
            get
            {
                return StringTable.GetCommandName();
            }
        }

        /// <summary>
        /// Gets a list of pixel formats that can be processed by command.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return GetAllFormats();
            }
        }
        #endregion



        #region Methods

        /// <summary>
        /// Returns pixel format of output image.
        /// </summary>
        /// <param name="inputPixelFormat">Pixel format of input image.</param>
        /// <returns>Pixel format of output image.</returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // Any supported input gives Indexed8; an unsupported one gives Undefined, so callers
            // can test support through this method.
            if (IsPixelFormatSupported(inputPixelFormat))
                return PixelFormat.Indexed8;
            else
                return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates an another instance of command with same settings.
        /// </summary>
        /// <returns>Another instance of command.</returns>
        public override object Clone()
        {
            // The method goes through the constructor; CopyTo copies the base command settings,
            // and SetPalette then rebuilds the clone's own channel tables from the same palette.
            Convert8BitPaletteCommand command = new Convert8BitPaletteCommand(quantizationMethod);

            CopyTo(command);

            command.SetPalette(GetPalette());
            command.SetDithering(GetDithering());
            return command;
        }

        #endregion



        #region Protected methods

        /// <summary>
        /// Processes an image.
        /// </summary>
        /// <param name="image">Source and resulting image.</param>
        /// <returns>
        /// <b>True</b> - image is processed successfully; otherwise, <b>false</b>.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // 1-bit and 4-bit images get the current palette, which may be null; the other formats
            // choose between quantizing and palette mapping by whether a palette was set.
            switch (image.PixelFormat)
            {
                case PixelFormat.Indexed1:
                case PixelFormat.BlackWhite:
                    return Convert1BitImage(image, quantizationPalette);
                case PixelFormat.Indexed4:
                    return Convert4BitImage(image, quantizationPalette);
                default:
                    bool result = false;
                    if (quantizationPalette == null)
                        result = QuantizeImage(image);
                    else
                        result = ConvertUsingPalette(image);
                    return result;
            }
        }

        #endregion



        #region Internal methods

        /// <summary>
        /// Sets the palette.
        /// Contains no more than 256 indexes.
        /// </summary>
        internal void SetPalette(Palette pal)
        {
            if (pal != null)
            {
                // A palette needs 1 to 256 colors; an empty or larger one throws, with the message
                // built in invariant culture from the command name.
                if (pal.ColorCount > 256 || pal.ColorCount == 0)
                    throw new ImageProcessingException(String.Format(CultureInfo.InvariantCulture, StringTable.GetInvalidParameterValueFormat(), Name, StringTable.GetPalette8BitDescription()));
            }

            quantizationPalette = pal;

            if (quantizationPalette != null)
            {
                int[] colors = quantizationPalette.GetAsArray();
                int colorCount = quantizationPalette.ColorCount;
                paletteRed = new Byte[colorCount];
                paletteGreen = new Byte[colorCount];
                paletteBlue = new Byte[colorCount];
                for (int ii = 0; ii < colorCount; ii++)
                {
                    int color = colors[ii];
                    // Colors are packed as 0xRRGGBB in the low 24 bits; for example 0xFF8040 gives
                    // red 255, green 128 and blue 64.
                    paletteRed[ii] = (byte)((color >> 16) & 0xFF);
                    paletteGreen[ii] = (byte)((color >> 8) & 0xFF);
                    paletteBlue[ii] = (byte)(color & 0xFF);
                }
            }
            else
            {
                paletteRed = null;
                paletteGreen = null;
                paletteBlue = null;
            }
        }
        
        internal void SetDithering(bool value)
        {
            dithering = value;
        }

        #endregion



        #region Private methods

        bool ConvertUsingPalette(VintasoftImage source)
        {
            // An Indexed8 image whose palette already equals the target palette is left as is, and
            // false reports that nothing changed.
            if (source.PixelFormat == PixelFormat.Indexed8 && source.Palette.Equals(quantizationPalette))
                return false;

            int width = source.Width;
            int height = source.Height;

            PixelFormat sourcePixelFormat = PixelFormat.Undefined;
            int sourceBytesPerPixel = 0;

            switch (source.PixelFormat)
            {
                // image has indexed pixel format, where 8 bits per pixel
                case PixelFormat.Indexed8:
                    {
                        return Convert8BitImage(source);
                    }
                // image has gray pixel format, where 8 or 16 bits per pixel
                case PixelFormat.Gray8:
                case PixelFormat.Gray16:
                // Gray formats and every format not listed elsewhere (for example Bgr555 or
                // Bgr565) are first converted in place to Bgr24 by a nested command, so the loop
                // below always reads 3 bytes per pixel for them.
                default:
                    {
                        ConvertToBgr24Command command = new ConvertToBgr24Command();
                        command.IsNested = true;
                        command.Results = Results;
                        command.ExecuteInPlace(source);

                        sourcePixelFormat = PixelFormat.Bgr24;
                        sourceBytesPerPixel = 3;
                    }
                    break;
                // image has non-indexed pixel format, where 24 or 48 bits per pixels
                case PixelFormat.Bgr24:
                // Bgr48 is locked below as Bgr24, so its rows arrive with 3 bytes per pixel like a
                // 24-bit image.
                case PixelFormat.Bgr48:
                    {
                        sourcePixelFormat = PixelFormat.Bgr24;
                        sourceBytesPerPixel = 3;
                    }
                    break;
                // image has pixel format with 4 channels or with an unused byte
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                // Formats with a fourth channel or padding byte are locked as Bgra32, 4 bytes per
                // pixel; the alpha byte is skipped by the pixel step.
                case PixelFormat.Bgra64:
                    {
                        sourcePixelFormat = PixelFormat.Bgra32;
                        sourceBytesPerPixel = 4;
                    }
                    break;
            }

            // raise Progress event
            if (!RaiseProgress(10, true))
                return false;

            VintasoftImage oldImage = new VintasoftImage(source.Width, source.Height, PixelFormat.Indexed8);
            oldImage.Resolution = source.Resolution;
            // The target palette is the quantization palette itself, so every index written to the
            // rows points into it.
            oldImage.Palette.SetColors(quantizationPalette.GetAsArray());

            // get bounds of source
            Rectangle bounds = new Rectangle(0, 0, width, height);

            // lock bytes of source
            PixelManipulator pixels = source.GetPixelManipulator();
            // Locking in the chosen format makes the row layout match sourceBytesPerPixel, which
            // the pixel loop uses as its step.
            pixels.LockBitmapPixels(bounds, BitmapLockMode.Read, sourcePixelFormat);
            Byte[] row = new byte[Math.Abs(pixels.Stride)];

            // lock bytes of target
            PixelManipulator oldPixels = oldImage.GetPixelManipulator();
            oldPixels.LockPixels(bounds, BitmapLockMode.Write);
            Byte[] oldRow = new byte[Math.Abs(oldPixels.Stride)];

            // progress
            int newPos = 0;
            int colorCount = quantizationPalette.ColorCount;
            // The remaining 90 percent is split evenly over the rows; with a height of 180 each
            // row adds 0.5, reaching 100 after the last row.
            float progressInc = 90f / height;
            float progressValue = 10;

            int minDistance = int.MaxValue;

            int[] colors = quantizationPalette.GetAsArray();

            // Finds the smallest weighted distance between any two palette colors, with green
            // weighted 64, red 32 and blue 8. For example, colors (0,0,0) and (0,1,0) give 64, as
            // do (0,0,0) and (2,0,0). With a single color no pair exists and minDistance stays
            // int.MaxValue.
            for (int ii = 0; ii < colorCount; ii++)
            {
                Color color1 = Color.FromArgb(colors[ii]);

                for (int jj = ii + 1; jj < colorCount; jj++)
                {
                    Color color2 = Color.FromArgb(colors[jj]);

                    int distance = (Math.Abs(color1.R - color2.R) << 5) + (Math.Abs(color1.G - color2.G) << 6) +
                        (Math.Abs(color1.B - color2.B) << 3);

                    if (distance < minDistance)
                        minDistance = distance;
                }
            }

            // transform image to indexed format
            for (int y = 0; y < height; y++)
            {
                // pos restarts at each row and steps by the bytes per pixel of the locked layout.
                int pos = 0;

                // read source row
                pixels.ReadRowData(y, row);

                newPos = 0;

                for (int x = 0; x < width; x++, pos += sourceBytesPerPixel)
                {
                    // Bytes in a row are in blue, green, red order, so row[pos + 2] is red and
                    // row[pos] is blue.
                    Byte targetIndex = FindNearestPaletteIndex(colorCount, minDistance, paletteRed, paletteGreen, paletteBlue,
                        row[pos + 2], row[pos + 1], row[pos]);

                    // store the color index
                    oldRow[newPos++] = targetIndex;
                }

                // write row to target
                oldPixels.WriteRowData(y, oldRow);

                // raise Progress event
                progressValue += progressInc;
                // On cancellation both images are unlocked and the target is disposed, so the
                // source is not replaced and false is returned.
                if (!RaiseProgress(progressValue, true))
                {
                    oldPixels.UnlockPixels();
                    oldImage.ClosePixelManipulator(false);
                    oldImage.Dispose();

                    pixels.UnlockPixels();
                    source.ClosePixelManipulator(false);
                    return false;
                }
            }

            // raise Progress event
            RaiseProgress(95, false);

            oldPixels.UnlockPixels();
            oldImage.ClosePixelManipulator(false);

            pixels.UnlockPixels();
            source.ClosePixelManipulator(false);

            // The source takes over the new Indexed8 content; oldImage is only a builder for the
            // result.
            source.SetImage(oldImage);

            return true;
        }

        /// <summary>
        /// The output palette depends on pal: without one, the two source colors are copied into
        /// entries 0 and 1 of the target's own palette; with one, the target uses pal, and each
        /// source color maps to its nearest entry in it.
        /// </summary>
        bool Convert1BitImage(VintasoftImage source, Palette pal)
        {
            VintasoftImage target = new VintasoftImage(source.Width, source.Height, PixelFormat.Indexed8);
            target.Resolution = source.Resolution;

            // get the values of palette
            int[] palette = source.Palette.GetAsArray();

            int width = source.Width;
            int height = source.Height;

            // colors in pixel rows
            Byte[] colorPairs = new byte[2];

            if (pal == null)
            {
                int[] targetPalette = target.Palette.GetAsArray();
                targetPalette[0] = palette[0];
                targetPalette[1] = palette[1];

                target.Palette.SetColors(targetPalette);
                colorPairs[0] = 0;
                colorPairs[1] = 1;
            }
            else
            {
                target.Palette.SetColors(pal.GetAsArray());
                colorPairs[0] = pal.FindNearestColorIndex(palette[0]);
                colorPairs[1] = pal.FindNearestColorIndex(palette[1]);
            }

            int index = 0;

            // raise Progress event
            if (!RaiseProgress(10, true))
                return false;

            Rectangle bounds = new Rectangle(0, 0, width, height);
            PixelManipulator pixels = source.GetPixelManipulator();
            pixels.LockPixels(bounds, BitmapLockMode.Read);
            // The buffer is eight times the source stride, giving room for one byte per bit of a
            // source row; Math.Abs covers a negative stride.
            Byte[] row = new byte[Math.Abs(pixels.Stride * 8)];

            PixelManipulator tPixels = target.GetPixelManipulator();
            tPixels.LockPixels(bounds, BitmapLockMode.Write);
            Byte[] tRow = new byte[Math.Abs(tPixels.Stride)];
            

            // raise Progress event
            float progressValue = 10;
            float progressInc = 90f / height;

            Byte color1 = colorPairs[0];
            // color1 and color2 are the two target indexes that the 1-bit row expands to.
            Byte color2 = colorPairs[1];
            

            // process rows
            for (int y = 0; y < height; y++)
            {
                // read source row
                pixels.WriteBlackWhiteRow(width, y, row, color2, color1);

                // Each expanded byte is already an index of the target, so the row is copied one
                // byte per pixel with no further mapping.
                index = 0;

                // process row array
                for (int x = 0; x < width; x++)
                    tRow[index++] = row[x];

                // write target row
                tPixels.WriteRowData(y, tRow);

                // increase progress value
                progressValue += progressInc;

                // raise Progress event
                if (!RaiseProgress(progressValue, true))
                {
                    // Cancelling drops the partly filled target and leaves the source unchanged.
                    tPixels.UnlockPixels();
                    target.ClosePixelManipulator(false);
                    target.Dispose();

                    pixels.UnlockPixels();
                    source.ClosePixelManipulator(false);
                    return false;
                }
            }

            tPixels.UnlockPixels();
            target.ClosePixelManipulator(false);
            pixels.UnlockPixels();
            source.ClosePixelManipulator(false);

            // Only a fully processed image reaches this point and replaces the source content.
            source.SetImage(target);
            return true;
        }
        #endregion
    }
}
