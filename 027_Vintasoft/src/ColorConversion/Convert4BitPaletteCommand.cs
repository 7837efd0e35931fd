using System;
using System.Drawing;
using System.Globalization;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    /// <summary>
    /// Performs a color quantization to four bit per pixel.
    /// </summary>
    internal partial class Convert4BitPaletteCommand : ProcessingCommandBase
    {
        #region Constants

        /// <summary>
        /// Upper limit for a 4-bit palette: 2^4 = 16 entries.
        /// </summary>
        const int MaxColorCount = 16;

        #endregion


        #region Fields

        int progressOffset;

        Palette quantizationPalette = null;
        ColorQuantizationMethod quantizationMethod = ColorQuantizationMethod.AdvancedMedianCut;
        #endregion



        #region Constructors

        // creates a command
        internal Convert4BitPaletteCommand()
        {
        }
        // creates a command
        internal Convert4BitPaletteCommand(ColorQuantizationMethod colorQuantizationMethod)
            : this(null)
        {
            quantizationMethod = colorQuantizationMethod;
        }
        // creates a command
        internal Convert4BitPaletteCommand(Palette pal)
        {
            SetPalette(pal);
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

        #endregion



        #region Methods

        /// <summary>
        /// Returns pixel format of output image.
        /// </summary>
        /// <param name="inputPixelFormat">Pixel format of input image.</param>
        /// <returns>Pixel format of output image.</returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return PixelFormat.Indexed4;
            else
                return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates an another instance of command with same settings.
        /// </summary>
        /// <returns>Another instance of command.</returns>
        public override object Clone()
        {
            Convert4BitPaletteCommand command = new Convert4BitPaletteCommand(quantizationMethod);

            // The palette is set after CopyTo, so any palette CopyTo brought over is replaced by
            // this command's current one.
            CopyTo(command);

            command.SetPalette(GetPalette());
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
            // A 4-bit image needs no work when no target palette is set or when it already uses
            // that palette, so false is returned.
            if (image.PixelFormat == PixelFormat.Indexed4 && (GetPalette() == null || image.Palette.Equals(GetPalette())))
                return false;

            // image to result
            VintasoftImage oldImage = new VintasoftImage(image.Width, image.Height, PixelFormat.Indexed4);
            oldImage.Resolution = image.Resolution;

            bool result = false;
            
            switch (image.PixelFormat)
            {
                // image has indexed pixel format, where 1 bit per pixel
                case PixelFormat.Indexed1:
                case PixelFormat.BlackWhite:
                    // 1-bit input is expanded straight into 4-bit indexes, with no quantization.
                    result = Convert1BitImage(image, oldImage);
                    break;
                // image has non-indexed pixel format, where 24 or more bits per pixel
                case PixelFormat.Bgr24:
                case PixelFormat.Bgr32:
                case PixelFormat.Bgr48:
                case PixelFormat.Bgra32:
                case PixelFormat.Bgra64:
                    result = QuantizeTrueColorImage(image, oldImage);
                    break;
                // image has indexed pixel format, where 4 or 8 bits per pixel
                // image has non-indexed pixel format, where 8 or 16 bits per pixel
                case PixelFormat.Indexed4:
                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                case PixelFormat.Bgr555:
                case PixelFormat.Bgr565:
                case PixelFormat.Gray16:
                    {
                        ConvertToBgr24Command command = new ConvertToBgr24Command();
                        command.IsNested = true;
                        command.Results = Results;
                        command.Progress += new EventHandler<ImageProcessingProgressEventArgs>(NestedCommand_Progress);
                        // These formats, including Indexed4 with a different palette, are widened
                        // to Bgr24 in place before quantizing. The source is then no longer in its
                        // original format, even if quantization fails.
                        command.ExecuteInPlace(image);
                        // The nested conversion covers the first half of the progress range.
                        progressOffset = 50;
                        result = QuantizeTrueColorImage(image, oldImage);
                    }
                    break;
            }

            if (!result)
            {
                oldImage.Dispose();
                return false;
            }

            image.SetImage(oldImage);
            return true;
        }

        #endregion



        #region Internal methods

        /// <summary>
        /// Sets the palette.
        /// Contains no more than 16 indexes.
        /// </summary>
        internal void SetPalette(Palette pal)
        {
            if (pal != null)
            {
                // A palette of 0 or more than 16 colors throws instead of being stored; null is
                // accepted and means quantize.
                if (pal.ColorCount > MaxColorCount || pal.ColorCount == 0)
                    throw new ImageProcessingException(String.Format(CultureInfo.InvariantCulture, StringTable.GetInvalidParameterValueFormat(), Name, StringTable.GetPalette4BitDescription()));
            }

            quantizationPalette = pal;
        }

        #endregion



        #region Private methods

        bool Convert1BitImage(VintasoftImage source, VintasoftImage target)
        {
            bool stopProcessing = true;
            // A null result means the two source colors are copied unchanged into the target
            // palette.
            Palette pal = GetTargetPalette(source, GetPalette());

            // get the values of palette
            int[] palette = source.Palette.GetAsArray();

            int width = source.Width;
            int height = source.Height;

            // colors in pixel rows
            Byte[] colorPairs = new byte[2];

            if (pal == null)
            {
                int[] targetPalette = target.Palette.GetAsArray();
                // A 1-bit source palette has exactly two entries, and only these two are copied;
                // the other target entries keep their defaults.
                targetPalette[0] = palette[0];
                targetPalette[1] = palette[1];

                target.Palette.SetColors(targetPalette);
                colorPairs[0] = 0;
                colorPairs[1] = 1;
            }
            else
            {
                target.Palette.SetColors(pal.GetAsArray());
                // With a target palette, each of the two source colors is mapped once to its
                // nearest entry, so per pixel there is only a lookup.
                colorPairs[0] = pal.FindNearestColorIndex(palette[0]);
                colorPairs[1] = pal.FindNearestColorIndex(palette[1]);
            }

            int index = 0;
            Byte col = 0;

            // raise Progress event
            if (!RaiseProgress(10, true))
                return false;


            Rectangle bounds = new Rectangle(0, 0, width, height);
            PixelManipulator pixels = source.GetPixelManipulator();
            pixels.LockPixels(bounds, BitmapLockMode.Read);
            // Sized at 8 bytes per packed source byte, since WriteBlackWhiteRow expands each bit
            // into a whole byte.
            Byte[] row = new byte[Math.Abs(pixels.Stride * 8)];

            PixelManipulator tPixels = target.GetPixelManipulator();
            tPixels.LockPixels(bounds, BitmapLockMode.Write);
            Byte[] tRow = new byte[Math.Abs(tPixels.Stride)];
            

            // raise Progress event
            float progressValue = 10;
            float progressInc = 90f / height;

            Byte color1 = colorPairs[0];
            Byte color2 = colorPairs[1];

            // process rows
            for (int y = 0; y < height; y++)
            {
                // read source row
                pixels.WriteBlackWhiteRow(width, y, row, color2, color1);

                index = 0;
                col = 0;

                // true if the pixel goes to the high half of a byte
                bool isHighHalf = true;

                // process row array
                for (int x = 0; x < width; x++)
                {
                    // Two pixels go into each target byte: the even pixel in the high nibble, the
                    // odd pixel in the low nibble.
                    if (isHighHalf)
                    {
                        col = row[x];
                    }
                    else
                    {
                        tRow[index] = (byte)((col << 4) + row[x]);
                        index++;
                    }
                    isHighHalf = !isHighHalf;
                }

                // With an odd width the last pixel is left alone in the high nibble and the low
                // nibble is 0.
                if (!isHighHalf)
                    tRow[index] = (byte)(col << 4);

                // write target row
                tPixels.WriteRowData(y, tRow);

                // increase progress value
                progressValue += progressInc;

                // raise Progress event
                if (!RaiseProgress(progressValue, true))
                {
                    // On cancel the loop stops, but the locks below are still released and the
                    // target is not swapped in.
                    stopProcessing = false;
                    break;
                }
            }

            tPixels.UnlockPixels();
            target.ClosePixelManipulator(false);
            pixels.UnlockPixels();
            source.ClosePixelManipulator(false);

            return stopProcessing;
        }

        #endregion

    }
}
