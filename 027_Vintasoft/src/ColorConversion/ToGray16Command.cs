/*
 * Converts an image in place to 16-bit grayscale. ProcessImageInPlace builds a blank Gray16 image
 * with the source's size and resolution, lets a converter chosen by the source pixel format fill
 * it, and then swaps it into the original with SetImage. For 4-bit indexed, 8-bit indexed and
 * 8-bit gray sources, ConvertIndexedImage looks up each pixel's palette luminance and stores it as
 * a two-byte sample, one row at a time, raising progress after each row. When a converter returns
 * false, the new image is disposed and the original is left unchanged.
 */
namespace ColorConversion
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using Vintasoft.Imaging;
    using Vintasoft.Imaging.ImageProcessing;

    /// <summary>
    /// Converter, which converts image to 16-bit grayscale.
    /// </summary>
    internal partial class ToGray16Command : ProcessingCommandBase
    {

        internal ToGray16Command()
        {

        }

        /// <summary>
        /// The display name comes from the StringTable lookup, and Browsable(false) keeps it out of
        /// property grids.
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

        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return ProcessingCommandBase.GetAllFormats();
            }
        }

        /// <summary>
        /// Returns Gray16 for any format that IsPixelFormatSupported accepts, and Undefined for any
        /// other.
        /// </summary>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return PixelFormat.Gray16;
            return PixelFormat.Undefined;
        }

        #endregion

        #region ICloneable

        /// <summary>
        /// The clone starts as a fresh command and gets this command's settings through the base
        /// CopyTo.
        /// </summary>
        public override object Clone()
        {
            ToGray16Command command = new ToGray16Command();
            CopyTo(command);
            return command;
        }

        #endregion

        #region Implementation
        /// <summary>
        /// Processes the image - converts image to 16-bit grayscale.
        /// </summary>
        /// <param name="image">Image, which must be converted to 16-bit grayscale.</param>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // if image is grayscale
            if (image.PixelFormat == PixelFormat.Gray16)
                // do nothing
                return false;

            // The result is built in a separate image so the source pixels stay readable while the
            // destination is written. It replaces the original only at SetImage.
            VintasoftImage grayImage =
                new VintasoftImage(image.Width, image.Height, PixelFormat.Gray16);
            grayImage.Resolution = image.Resolution;
            // This variable holds the negation of the converter's result. It becomes true when the
            // converter returns false, for example after progress reporting cancels.
            bool success = false;

            switch (image.PixelFormat)
            {
                case PixelFormat.Indexed1:
                case PixelFormat.BlackWhite:
                    success = !ConvertBlackWhiteImage(image, grayImage);
                    break;
                case PixelFormat.Indexed4:
                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                    success = !ConvertIndexedImage(image, grayImage);
                    break;
                default:
                    success = !ConvertColorImage(image, grayImage);
                    break;
            }

            // On that path the unused Gray16 image is released and false is returned, so the
            // original image keeps its pixels.
            if (success)
            {
                grayImage.Dispose();
                return false;
            }

            image.SetImage(grayImage);

            return true;
        }

        /// <summary>
        /// Converts colored 4-bit or 8-bit image to 16-bit grayscale image. 
        /// This method is called from ProcessImageInPlace method.
        /// </summary>
        /// <param name="image">Image, which must be converted.</param>
        /// <param name="grayImage">Grayscale image.</param>
        private bool ConvertIndexedImage(VintasoftImage image, VintasoftImage grayImage)
        {
            int width = image.Width;
            int height = image.Height;

            PixelFormat pixelFormat = image.PixelFormat;

            bool is4bit = pixelFormat == PixelFormat.Indexed4;

            // get the palette
            int[] palette = image.Palette.GetLuminanceValues();

            // lock image
            Rectangle wholeRect = new Rectangle(0, 0, width, height);
            PixelManipulator manipulator = image.GetPixelManipulator();
            manipulator.LockBitmapPixels(wholeRect, BitmapLockMode.Read, pixelFormat);

            // For 4-bit sources the buffer is twice the stride, because each stride byte packs two
            // pixels and row[j] is indexed once per pixel.
            int manipulatorRowSize = (is4bit) ? Math.Abs(manipulator.Stride) * 2 : Math.Abs(manipulator.Stride);
            byte[] row = new byte[manipulatorRowSize];


            PixelManipulator destManipulator = grayImage.GetPixelManipulator();
            // lock destination image
            destManipulator.LockBitmapPixels(wholeRect, BitmapLockMode.Write, PixelFormat.Gray16);
            byte[] dest = new byte[Math.Abs(destManipulator.Stride)];

            // Progress rises by 100/height per row. With 200 rows each row adds 0.5, and the last
            // row reaches 100.
            float addProgress = 100f / height;
            float curProgress = 0;

            for (int i = 0; i < height; i++)
            {
                if (is4bit)
                    manipulator.ReadIndexed4Row(width, i, row);
                else
                    manipulator.ReadRowData(i, row);

                int destIndex = 0;
            
                for (int j = 0; j < width; j++)
                {
                    // The palette luminance is split little-endian into the two bytes of the
                    // Gray16 sample. For 0x1234, the low byte 0x34 goes first and 0x12 second.
                    int colorsIndex = palette[row[j]];
                    dest[destIndex] = (byte)(colorsIndex & 255);
                    dest[destIndex + 1] = (byte)((colorsIndex >> 8) & 255);
                    destIndex += 2;
                }
                destManipulator.WriteRowData(i, dest);

                curProgress += addProgress;
                // When RaiseProgress returns false, both images are unlocked and their
                // manipulators closed, destination first as in the normal exit, and false is
                // returned.
                if (!RaiseProgress(curProgress, true))
                {
                    destManipulator.UnlockPixels();
                    grayImage.ClosePixelManipulator(false);
                    
                        manipulator.UnlockPixels();
                        image.ClosePixelManipulator(false);
                 
                    return false;
                }

            }

            destManipulator.UnlockPixels();
            grayImage.ClosePixelManipulator(false);

            manipulator.UnlockPixels();
            image.ClosePixelManipulator(false);

            return true;
        }

        #endregion
    }
}
