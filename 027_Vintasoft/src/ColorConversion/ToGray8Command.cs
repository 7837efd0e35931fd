/*
 * Converts an image in place to 8-bit grayscale. ProcessImageInPlace skips images whose palette is
 * already gray, creates a Gray8 image with a 256-level gray palette, and hands it to a converter
 * chosen by pixel format: 1-bit, indexed or 8-bit gray, 16-bit gray, or 24- to 64-bit color. Each
 * converter locks the source for reading and the new image for writing, fills the new image row by
 * row, and reports 10 percent progress up front plus 90 spread over the rows. If progress
 * reporting cancels, the converter releases its locks and returns false, and the new image is
 * disposed rather than swapped in.
 */
namespace ColorConversion
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using Vintasoft.Imaging;
    using Vintasoft.Imaging.ImageProcessing;
    using ImageColors = Vintasoft.Imaging.ImageColors;

    /// <summary>
    /// Converter, which converts image to 8-bit grayscale.
    /// </summary>
    internal class ToGray8Command : ProcessingCommandBase
    {

        internal ToGray8Command()
        {

        }

        /// <summary>
        /// The name is read from StringTable and hidden from property grids by Browsable(false).
        /// </summary>
        [Browsable(false)]
        public override string Name
        {
            get
            {
                return StringTable.kzs();
            }
        }

        #region ProcessingCommandBase

        [Browsable(false)]
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return ProcessingCommandBase.GetAllFormats();
            }
        }

        /// <summary>
        /// Gray8 is reported for each format IsPixelFormatSupported accepts, and Undefined
        /// otherwise.
        /// </summary>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return PixelFormat.Gray8;
            return PixelFormat.Undefined;
        }

        #endregion

        #region ICloneable

        /// <summary>
        /// A new command is created and filled with this command's settings by the base CopyTo.
        /// </summary>
        public override object Clone()
        {
            ToGray8Command command = new ToGray8Command();
            CopyTo(command);
            return command;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Processes the image - converts image to 8-bit grayscale.
        /// </summary>
        /// <param name="image">Image, which must be converted to 8-bit grayscale.</param>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // if image is grayscale
            if (image.Palette.IsGray)
                // do nothing
                return false;

            // The result is assembled in a separate Gray8 image and is swapped into the original
            // by SetImage only after a converter succeeds.
            VintasoftImage grayImage =
                new VintasoftImage(image.Width, image.Height, PixelFormat.Gray8);
            // Copying the resolution keeps the converted image at the same physical size as the
            // source.
            grayImage.Resolution = image.Resolution;
            // create grayscale palette
            grayImage.Palette.SetGrayscale(256);
            bool success = true;

            switch (image.PixelFormat)
            {
                case PixelFormat.Indexed1:
                case PixelFormat.BlackWhite:
                    success = ConvertBlackWhiteImage(image, grayImage);
                    break;

                case PixelFormat.Indexed4:
                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                    success = ConvertIndexedImage(image, grayImage);
                    break;

                case PixelFormat.Gray16:
                    success = ConvertGray16Image(image, grayImage);
                    break;

                case PixelFormat.Bgr24:
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                case PixelFormat.Bgr48:
                case PixelFormat.Bgra64:
                    success = ConvertColorImage(image, grayImage);
                    break;
            }
            // Each converter here returns false only when progress reporting cancels. In that case
            // the unused Gray8 image is disposed and the original is left as it was.
            if (!success)
            {
                grayImage.Dispose();
                return false;
            }

            image.SetImage(grayImage);
            return true;
        }

        /// <summary>
        /// Converts 1-bit image to 8-bit grayscale image. 
        /// This method is called from ProcessImageInPlace method.
        /// </summary>
        /// <param name="image">Image, which must be converted to grayscale image.</param>
        /// <param name="grayImage">Grayscale image.</param>
        private bool ConvertBlackWhiteImage(VintasoftImage image, VintasoftImage grayImage)
        {
            bool success = true;

            int width = image.Width;
            int height = image.Height;
            // The source is always locked as Indexed1, so BlackWhite images are read through the
            // same one-bit layout as Indexed1 images.
            PixelFormat pixelFormat = PixelFormat.Indexed1;

            // get the palette
            int[] palette = image.Palette.GetAsArray();

            // get black and white color values
            byte black = (byte)ImageColors.ColorBase.GetBrightness(palette[0]);
            // The two gray levels are the brightness of palette entries 0 and 1, whatever colors
            // those entries hold. The output therefore follows the palette rather than assuming
            // entry 0 is black.
            byte white = (byte)ImageColors.ColorBase.GetBrightness(palette[1]);

            // get all image rectangle (for locking)
            Rectangle rect = new Rectangle(0, 0, width, height);

            // lock image
            PixelManipulator sourceManipulator = image.GetPixelManipulator();
            sourceManipulator.LockBitmapPixels(rect,
                BitmapLockMode.Read, pixelFormat);

            // Eight pixels are packed into each stride byte, so eight times the stride gives room
            // for one byte per pixel, the Gray8 layout written to the destination.
            byte[] sourceRow = new byte[Math.Abs(sourceManipulator.Stride) * 8];

            // lock image
            PixelManipulator destManipulator = grayImage.GetPixelManipulator();
            destManipulator.LockBitmapPixels(rect,
                BitmapLockMode.Write, PixelFormat.Gray8);

            RaiseProgress(10, false);

            // Ten percent is reported before the loop, then 90/height per row. With 300 rows each
            // row adds 0.3, and the last row reaches 100.
            float addProgress = 90f / height;
            float curProgress = 10;

            for (int row = 0; row < height; row++)
            {
                // The row buffer and the two gray levels go to the source manipulator. The same
                // buffer is then written unchanged as the destination row, so its contents after
                // this call form the Gray8 row.
                sourceManipulator.WriteBlackWhiteRow(width, row,
                    sourceRow, white, black);

                destManipulator.WriteRowData(row, sourceRow);

                curProgress += addProgress;
                // On cancellation the loop breaks instead of returning, so the unlock and close
                // steps below still release both images before false is returned.
                if (!RaiseProgress(curProgress, true))
                {
                    success = false;
                    break;
                }
            }

            // The destination is released before the source, the same order used by the other
            // converters.
            destManipulator.UnlockPixels();
            grayImage.ClosePixelManipulator(false);

            sourceManipulator.UnlockPixels();
            image.ClosePixelManipulator(false);

            return success;
        }

        /// <summary>
        /// Converts colored 4-bit or 8-bit image to 8-bit grayscale image. 
        /// This method is called from ProcessImageInPlace method.
        /// </summary>
        /// <param name="image">Image, which must be converted.</param>
        /// <param name="grayImage">Grayscale image.</param>
        private bool ConvertIndexedImage(VintasoftImage image, VintasoftImage grayImage)
        {
            bool success = true;

            int width = image.Width;
            int height = image.Height;
            PixelFormat pixelFormat = image.PixelFormat;

            bool is4bit = pixelFormat == PixelFormat.Indexed4;

            // get the grayscale palette
            byte[] grayPalette = image.Palette.GetLuminanceBytes();

            // lock image
            Rectangle wholeRect = new Rectangle(0, 0, width, height);
            PixelManipulator manipulator = image.GetPixelManipulator();
            // The source is locked in its own pixel format, so 8-bit rows come back as one palette
            // index per byte.
            manipulator.LockBitmapPixels(wholeRect, BitmapLockMode.Read, pixelFormat);

            // A 4-bit row packs two indices per stride byte, so its buffer is doubled to hold one
            // index per pixel.
            int manipulatorRowSize = (is4bit) ? Math.Abs(manipulator.Stride) * 2 : Math.Abs(manipulator.Stride);
            byte[] row = new byte[manipulatorRowSize];


            // lock image
            PixelManipulator destManipulator = grayImage.GetPixelManipulator();
            destManipulator.LockBitmapPixels(wholeRect, BitmapLockMode.Write, PixelFormat.Gray8);

            byte[] dest = new byte[Math.Abs(destManipulator.Stride)];

            // Declared once, but reset to 0 at the start of each row so every row is written from
            // its first byte.
            int destIndex = 0;

            RaiseProgress(10, false);

            float addProgress = 90f / height;
            float curProgress = 10;

            for (int i = 0; i < height; i++)
            {
                if (is4bit)
                    manipulator.ReadIndexed4Row(width, i, row);
                else
                    manipulator.ReadRowData(i, row);

                destIndex = 0;

                // Each palette index is replaced by the luminance byte of its palette entry. For
                // example, if entry 5 has luminance 120, every pixel with index 5 becomes gray
                // level 120.
                for (int j = 0; j < width; j++)
                    dest[destIndex++] = grayPalette[row[j]];

                destManipulator.WriteRowData(i, dest);

                curProgress += addProgress;
                if (!RaiseProgress(curProgress, true))
                {
                    success = false;
                    break;
                }
            }
            destManipulator.UnlockPixels();
            grayImage.ClosePixelManipulator(false);

            manipulator.UnlockPixels();
            image.ClosePixelManipulator(false);
            return success;
        }

        /// <summary>
        /// Converts 16-bit grayscale image to 8-bit grayscale image. 
        /// This method is called from ProcessImageInPlace method.
        /// </summary>
        /// <param name="image">Image, which must be converted to grayscale image.</param>
        /// <param name="grayImage">Grayscale image.</param>
        private bool ConvertGray16Image(VintasoftImage image, VintasoftImage grayImage)
        {
            bool success = true;

            int width = image.Width;
            int height = image.Height;

            Rectangle wholeRect = new Rectangle(0, 0, width, height);

            // lock image
            PixelManipulator sourceManipulator = image.GetPixelManipulator();
            // LockPixels takes no target format, so rows are read in the image's own Gray16 layout
            // of two bytes per pixel.
            sourceManipulator.LockPixels(wholeRect, BitmapLockMode.Read);

            // lock image
            PixelManipulator destManipulator = grayImage.GetPixelManipulator();
            destManipulator.LockBitmapPixels(wholeRect, BitmapLockMode.Write, PixelFormat.Gray8);

            byte[] sourceRow = new byte[Math.Abs(sourceManipulator.Stride)];
            byte[] destRow = new byte[Math.Abs(destManipulator.Stride)];


            RaiseProgress(10, false);

            float addProgress = 90f / height;
            float curProgress = 10;

            for (int row = 0; row < height; row++)
            {
                sourceManipulator.ReadRowData(row, sourceRow);
                // Each byte pair forms one little-endian sample, low byte first. Bytes 0x34 and
                // 0x12 give 0x1234, which LinearConvert16BitTo8Bit turns into the single byte
                // stored at index i/2.
                for (int i = 0; i < sourceRow.Length; i += 2)
                {
                    destRow[i / 2] = ImageColors.ColorBase.LinearConvert16BitTo8Bit(sourceRow[i] | (sourceRow[i + 1] << 8));
                }

                destManipulator.WriteRowData(row, destRow);

                curProgress += addProgress;
                if (!RaiseProgress(curProgress, true))
                {
                    success = false;
                    break;
                }
            }
            destManipulator.UnlockPixels();
            grayImage.ClosePixelManipulator(false);

            sourceManipulator.UnlockPixels();
            image.ClosePixelManipulator(false);

            return success;
        }

        /// <summary>
        /// Converts colored image (24-bit, 32-bit or 64-bit RGB) 
        /// to 8-bit grayscale image. This method is called from ProcessImageInPlace method.
        /// </summary>
        /// <param name="image">Image, which must be converted to grayscale image.</param>
        /// <param name="grayImage">Grayscale image.</param>
        private bool ConvertColorImage(VintasoftImage image, VintasoftImage grayImage)
        {
            bool success = true;

            int width = image.Width;
            int height = image.Height;

            PixelFormat pixelFormat;
            int step;
            // 48-bit and 64-bit sources are locked as Bgr24 or Bgra32, so the loop only handles
            // 3-byte or 4-byte pixels. The step is the byte distance between neighbouring pixels.
            switch (image.PixelFormat)
            {
                case PixelFormat.Bgr24:
                case PixelFormat.Bgr48:
                    pixelFormat = PixelFormat.Bgr24;
                    step = 3;
                    break;

                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                case PixelFormat.Bgra64:
                    pixelFormat = PixelFormat.Bgra32;
                    step = 4;
                    break;

                // Any other format throws ImageProcessingException marked ImageIsNotSupported
                // instead of producing an image.
                default:
                    throw new ImageProcessingException(
                       RestartState.ImageIsNotSupported,
                       Name, image.PixelFormat);
            }

            // whole image rectangle
            Rectangle wholeRect = new Rectangle(0, 0, width, height);

            // lock image
            PixelManipulator sourceManipulator = image.GetPixelManipulator();
            sourceManipulator.LockBitmapPixels(wholeRect,
                BitmapLockMode.Read, pixelFormat);
            byte[] sourceRow = new byte[Math.Abs(sourceManipulator.Stride)];

            // lock image
            PixelManipulator destManipulator = grayImage.GetPixelManipulator();
            destManipulator.LockBitmapPixels(wholeRect,
                BitmapLockMode.Write, PixelFormat.Gray8);
            byte[] destRow = new byte[Math.Abs(destManipulator.Stride)];


            int sourceIndex = 0;
            int destIndex = 0;

            RaiseProgress(10, false);

            float addProgress = 90f / height;
            float curProgress = 10;

            // for each image row
            for (int row = 0; row < height; row++)
            {
                // read row of pixels as array of bgr values
                sourceManipulator.ReadRowData(row, sourceRow);
                sourceIndex = 0;
                // Bytes arrive in blue, green, red order, so offset +2 is red and +0 is blue, and
                // GetLuminance receives them red first. With step 4, the pixel at i = 2 starts at
                // byte 8 and its red is at byte 10. The fourth byte is never read, so alpha has no
                // effect on the gray value.
                destIndex = 0;
                // for each pixel in row
                for (int i = 0; i < width; i++)
                {
                    // calculate grayscale color and save it into row
                    destRow[destIndex++] =
                        ImageColors.ColorBase.GetLuminance(
                            sourceRow[sourceIndex + 2],
                            sourceRow[sourceIndex + 1],
                            sourceRow[sourceIndex]);

                    // move to the next pixel
                    sourceIndex += step;
                }
                // write row of data pixels into grayscale image
                destManipulator.WriteRowData(row, destRow);

                curProgress += addProgress;
                // Cancellation breaks out of the loop so both locks below are still released
                // before false is returned.
                if (!RaiseProgress(curProgress, true))
                {
                    success = false;
                    break;
                }
            }
            destManipulator.UnlockPixels();
            grayImage.ClosePixelManipulator(false);

            sourceManipulator.UnlockPixels();
            image.ClosePixelManipulator(false);

            return success;
        }

        #endregion
    }
}
