using System;
using System.Collections.Generic;
using System.Drawing;
using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    /// <summary>
    /// Performs a color quantization to one bit per pixel.
    /// </summary>
    internal partial class Quantize1BitCommand : ProcessingCommandBase
    {
        /// <summary>
        /// Set to 50 only after a nested conversion to Bgr24 has run; 0 means progress goes
        /// straight from 10 to 100, otherwise values are squeezed into 50..100.
        /// </summary>
        int progressOffset;
        /// <summary>
        /// Overwritten by every constructor that takes a method; the parameterless constructor
        /// passes AdvancedPopularity, so this initializer only matters for the palette constructor.
        /// </summary>
        ColorQuantizationMethod quantizationMethod = ColorQuantizationMethod.AdvancedMedianCut;
        Palette quantizationPalette = null;

        #region Constructors

        // creates a command
        internal Quantize1BitCommand()
            : this(ColorQuantizationMethod.AdvancedPopularity)
        {
        }
        // creates a command
        internal Quantize1BitCommand(ColorQuantizationMethod colorQuantizationMethod)
        {
            quantizationMethod = colorQuantizationMethod;
        }
        // creates a command
        internal Quantize1BitCommand(Palette pal)
        {
            // A non-null palette makes the command map to it and skip quantization; the method
            // field keeps its initializer.
            quantizationPalette = pal;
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
                return PixelFormat.Indexed1;
            else
                return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates an another instance of command with same settings.
        /// </summary>
        /// <returns>Another instance of command.</returns>
        public override object Clone()
        {
            Quantize1BitCommand command = null;

            // Clone rebuilds through the same constructor path, so a clone keeps either the
            // palette or the method, never both.
            if (quantizationPalette == null)
                command = new Quantize1BitCommand(quantizationMethod);
            else
                command = new Quantize1BitCommand(quantizationPalette);

            CopyTo(command);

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
            // image already has 1 bit per pixel
            if (image.BitsPerPixel == 1)
            {
                // A 1-bit image with no target palette is left as is and reported as not
                // processed.
                if (quantizationPalette == null)
                    return false;
                return ApplyPalette(image, quantizationPalette);
            }

            // image to result
            VintasoftImage oldImage = new VintasoftImage(image.Width, image.Height, PixelFormat.Indexed1);
            // The replacement image starts with default resolution, so it is copied to keep the
            // physical size.
            oldImage.Resolution = image.Resolution;

            RaiseProgress(10, false);

            bool result = false;

            switch (image.PixelFormat)
            {
                // image has indexed or 8-bit gray pixel format.
                case PixelFormat.Indexed4:
                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                    // Indexed and 8-bit gray input is handed over whole to QuantizeIndexedImage,
                    // without converting to Bgr24 first.
                    result = QuantizeIndexedImage(image, oldImage, quantizationPalette);
                    break;
                // image has non-indexed pixel format, where 16 bits per pixel.
                case PixelFormat.Bgr555:
                case PixelFormat.Bgr565:
                case PixelFormat.Gray16:
                    {
                        ConvertToBgr24Command command = new ConvertToBgr24Command();
                        command.IsNested = true;
                        command.Results = Results;
                        command.Progress += new EventHandler<ImageProcessingProgressEventArgs>(NestedCommand_Progress);
                        // 16-bit formats are widened to Bgr24 in place first, so the quantizer
                        // below only ever reads 24- or 32-bit rows.
                        command.ExecuteInPlace(image);
                        // The nested conversion reports the first half of progress, so
                        // quantization continues from 50.
                        progressOffset = 50;
                        result = QuantizeTrueColorImage(image, oldImage, quantizationPalette);
                    } 
                    break;
                // image has non-indexed pixel format, where 24 or more bits per pixel.
                case PixelFormat.Bgr24:
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                case PixelFormat.Bgr48:
                case PixelFormat.Bgra64:
                    result = QuantizeTrueColorImage(image, oldImage, quantizationPalette);
                    break;
            }

            // On failure or cancel the unused target is disposed and the source image stays
            // untouched.
            if (!result)
            {
                oldImage.Dispose();
                return false;
            }

            // Only a complete result replaces the image contents.
            image.SetImage(oldImage);
            return true;
        }

        #endregion



        #region Private methods

        // count of bits per pixel is greater than 16
        bool QuantizeTrueColorImage(VintasoftImage source, VintasoftImage target, Palette palette)
        {
            bool stopProcessing = true;
            Dictionary<int, byte> indexes = null;
            // When no palette is given, one is built from the image and every source color gets a
            // prebuilt index in the dictionary, which saves a nearest-color search per pixel.
            if (palette == null)
                palette = CreatePalette(source, out indexes);

            int width = source.Width;
            int height = source.Height;

            Rectangle bounds = new Rectangle(0, 0, width, height);

            // convert bits per pixel to bytes per pixel
            PixelFormat format;
            int bytesPerPixel;
            // 48-bit pixels are read as Bgr24 and 64-bit ones as Bgr32, so row offsets step by 3
            // or 4 bytes.
            if (source.BitsPerPixel == 24 || source.BitsPerPixel == 48)
            {
                format = PixelFormat.Bgr24;
                bytesPerPixel = 3;
            }
            else
            {
                format = PixelFormat.Bgr32;
                bytesPerPixel = 4;
            }

            // With no nested step this reports 10; after a nested conversion it reports 55.
            if (!RaiseProgress(progressOffset == 0 ? 10 : progressOffset + 5, true))
                return false;

            PixelManipulator pixels = source.GetPixelManipulator();
            pixels.LockBitmapPixels(bounds, BitmapLockMode.Read, format);
            Byte[] row = new byte[Math.Abs(pixels.Stride)];

            PixelManipulator tPixels = target.GetPixelManipulator();
            tPixels.LockBitmapPixels(bounds, BitmapLockMode.Write, PixelFormat.Indexed1);
            Byte[] tRow = new byte[Math.Abs(tPixels.Stride)];

            float progressValue = 10;
            float progressInc = 90f / height;

            // process rows
            for (int y = 0; y < height; y++)
            {
                // read source row
                pixels.ReadRowData(y, row);

                // indexes in row array
                int index = 0;
                // indexes in trow array
                int tIndex = 0;

                // accumulated bit per pixel value
                byte value = 0;
                // mask for mapping of pixels to 1-bit pixels
                int mask = 128;

                // map pixels of image to 1-bit pixels
                if (indexes == null)
                {
                    for (int x = 0;  x < width;  x++)
                    {
                        // Colors are packed as 0xRRGGBB from the B,G,R byte order. Any index above
                        // 0 sets the bit, so palette entry 0 becomes 0 and every other entry
                        // becomes 1.
                        if (palette.FindNearestColorIndex((row[index + 2] << 16) + (row[index + 1] << 8) + row[index]) > 0)
                            value += (byte)mask;

                        // Bits are filled from the top bit down: the first pixel of each group of
                        // 8 lands in bit 7 (mask 128), and the byte is stored after the eighth
                        // pixel.
                        if (mask == 1)
                        {
                            tRow[tIndex] = value;
                            tIndex++;

                            value = 0;
                            mask = 128;
                        }
                        else
                            mask >>= 1;

                        index += bytesPerPixel;
                    }
                }
                else
                {
                    for (int x = 0; x < width; x++)
                    {
                        // The key must be present in the dictionary built by CreatePalette; a
                        // color missing from it would throw KeyNotFoundException.
                        if (indexes[(row[index + 2] << 16) + (row[index + 1] << 8) + row[index]] > 0)
                            value += (byte)mask;

                        if (mask == 1)
                        {
                            tRow[tIndex] = value;
                            tIndex++;

                            value = 0;
                            mask = 128;
                        }
                        else
                            mask >>= 1;

                        index += bytesPerPixel;
                    }

                }

                // Flushes a partial last byte. For a width of 10, two pixels are left in bits 7
                // and 6 of the second byte.
                if (mask != 128)
                    tRow[tIndex] = value;

                // write target row
                tPixels.WriteRowData(y, tRow);

                // increase progress value
                progressValue += progressInc;

                // raise Progress event
                if (!RaiseProgress(progressOffset == 0 ? progressValue : progressOffset + progressValue / 2f, true))
                {
                    // Cancel ends the row loop but still falls through to CompleteProcessing, so
                    // the locks are released and false is returned.
                    stopProcessing = false;
                    break;
                }
            }

            CompleteProcessing(source, pixels, target, tPixels, palette);
            return stopProcessing;
        }

        #endregion
    }
}
