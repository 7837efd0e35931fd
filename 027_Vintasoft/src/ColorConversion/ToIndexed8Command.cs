/*
 * Implements a processing command that replaces an image with an Indexed8 copy in which every
 * pixel byte comes from GetGray, and whose palette comes from CreateRedPalette.
 * ProcessImageInPlace picks the layout in which to read the source, then locks the source for
 * reading and a new Indexed8 image for writing. It fills one buffer for the whole image row by
 * row, with a branch per pixel format, and reports progress after each row. At the end it writes
 * the buffer in a single call and swaps the new image into the source. If a progress handler
 * cancels, the new image is disposed, false is returned and the source keeps its pixels.
 */
using System;

namespace ColorConversion
{
    /// <summary>
    /// Converts the image to a grayscale image.
    /// </summary>
    internal partial class ToIndexed8Command : Vintasoft.Imaging.ImageProcessing.ProcessingCommandBase
    {
        /// <summary>
        /// The red colors palette.
        /// </summary>
        private byte[] redPalette = new byte[] { 0, 0x33, 0x66, 0x99, 0xCC, 0xFF };

        /// <summary>
        /// Initializes a new instance of the <see cref="ToIndexed8Command"/> class.
        /// </summary>
        internal ToIndexed8Command()
            : base()
        {
        }

        /// <summary>
        /// Gets the command name.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override string Name
        {
            get
            {
                return StringTable.GetToIndexed8CommandName();
            }
        }

        /// <summary>
        /// Gets the supported pixel format of source image.
        /// </summary>
        public override System.Collections.ObjectModel.ReadOnlyCollection<Vintasoft.Imaging.PixelFormat> SupportedPixelFormats
        {
            get
            {
                return Vintasoft.Imaging.ImageProcessing.ProcessingCommandBase.GetAllFormats();
            }
        }

        /// <summary>
        /// Returns output pixel format of image processing command on image with specified pixel format.
        /// </summary>
        public override Vintasoft.Imaging.PixelFormat GetOutputPixelFormat(Vintasoft.Imaging.PixelFormat inputPixelFormat)
        {
            // Any format in SupportedPixelFormats, which is the full list from GetAllFormats, maps
            // to Indexed8. A format outside that list maps to Undefined.
            if (IsPixelFormatSupported(inputPixelFormat))
                return Vintasoft.Imaging.PixelFormat.Indexed8;

            return Vintasoft.Imaging.PixelFormat.Undefined;
        }

        /// <summary>
        /// Returns a copy of this instance.
        /// </summary>
        public override object Clone()
        {
            ToIndexed8Command command = new ToIndexed8Command();
            // CopyTo runs before returning, so the clone carries whatever state the base class
            // copies, not just a fresh default command.
            CopyTo(command);
            return command;
        }

        /// <summary>
        /// Process the specified image.
        /// </summary>
        /// <param name="image">The image.</param>
        protected override bool ProcessImageInPlace(Vintasoft.Imaging.VintasoftImage image)
        {
            bool aborted = false;

            Vintasoft.Imaging.PixelFormat format = image.PixelFormat;
            int colorStep = 0;
            // Bgr48 is read as Bgr24, and Bgr32 or Bgra64 as Bgra32, so the default branch below
            // only meets 3 or 4 bytes per pixel with blue first. colorStep stays 0 for every other
            // format, and only the default branch reads it.
            switch (format)
            {
                case Vintasoft.Imaging.PixelFormat.Bgr24:
                case Vintasoft.Imaging.PixelFormat.Bgr48:
                    format = Vintasoft.Imaging.PixelFormat.Bgr24;
                    colorStep = 3;
                    break;

                case Vintasoft.Imaging.PixelFormat.Bgr32:
                case Vintasoft.Imaging.PixelFormat.Bgra32:
                case Vintasoft.Imaging.PixelFormat.Bgra64:
                    format = Vintasoft.Imaging.PixelFormat.Bgra32;
                    colorStep = 4;
                    break;
            }

            int width = image.Width;
            int height = image.Height;

            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, width, height);

            Vintasoft.Imaging.PixelManipulator src = image.GetPixelManipulator();
            // The source is locked in the format chosen above, so the row bytes read later follow
            // that layout rather than the image's own format.
            src.LockBitmapPixels(rect, Vintasoft.Imaging.BitmapLockMode.Read, format);

            int srcRowLength = 0;
            // Indexed4 rows are unpacked by ReadIndexed4Row into one byte per pixel, so the buffer
            // needs exactly width bytes. Other formats read whole raw rows, so the buffer is sized
            // by the stride. Math.Abs covers a negative stride.
            switch (format)
            {
                case Vintasoft.Imaging.PixelFormat.Indexed4:
                    srcRowLength = width;
                    break;

                default:
                    srcRowLength = Math.Abs(src.Stride);
                    break;
            }

            byte[] rowBuffer = new byte[srcRowLength];

            Vintasoft.Imaging.VintasoftImage newImage = new Vintasoft.Imaging.VintasoftImage(width, height, Vintasoft.Imaging.PixelFormat.Indexed8);
            newImage.Resolution = image.Resolution;

            Vintasoft.Imaging.PixelManipulator dest = newImage.GetPixelManipulator();
            dest.LockBitmapPixels(new System.Drawing.Rectangle(0, 0, width, height),
                Vintasoft.Imaging.BitmapLockMode.ReadWrite,
                Vintasoft.Imaging.PixelFormat.Indexed8);

            // The destination buffer holds the whole image, destRowLength * height bytes, and is
            // written back in one call only after every row has been converted.
            int destRowLength = dest.Stride;

            // allocate buffer for image data
            byte[] destRowBuffer = new byte[destRowLength * height];

            ProgressCounter progressCounter = new ProgressCounter(0f, height - 1, 1f, 100f);

            int destRowBufferPos = 0;
            // rowAlign is the padding at the end of each destination row. For example, width 101
            // with stride 104 gives 3, and adding it after each row keeps destRowBufferPos at y *
            // stride.
            int rowAlign = dest.Stride - width;

            switch (format)
            {
                case Vintasoft.Imaging.PixelFormat.Indexed1:
                case Vintasoft.Imaging.PixelFormat.BlackWhite:
                    {
                        // For 1-bit images, palette entries 0 and 1 are turned to gray once up
                        // front. WriteBlackWhiteRow writes straight to offset y * destRowLength,
                        // so this branch never uses destRowBufferPos or rowAlign.
                        byte black = GetGray(image.Palette.GetColor(0));
                        byte white = GetGray(image.Palette.GetColor(1));

                        for (int y = 0; y < height; y++)
                        {
                            src.WriteBlackWhiteRow(width, y, destRowBuffer, y * destRowLength, white, black);

                            progressCounter.SetProgressPart(y);
                            if (progressCounter.IsProgressChanged() &&
                                !RaiseProgress(progressCounter.ProgressPercent, true))
                            {
                                aborted = true;
                                break;
                            }
                        }
                    }
                    break;

                case Vintasoft.Imaging.PixelFormat.Indexed4:
                case Vintasoft.Imaging.PixelFormat.Indexed8:
                case Vintasoft.Imaging.PixelFormat.Gray8:
                    {
                        // Indexed8 and Gray8 already store one byte per pixel, so raw rows can be
                        // indexed directly. Indexed4 needs per-pixel unpacking. All three look up
                        // gray values through a table built from the image palette.
                        bool readByPixels = format == Vintasoft.Imaging.PixelFormat.Indexed4;

                        byte[] palette = new byte[image.Palette.ColorCount];
                        for (int i = 0; i < palette.Length; i++)
                        {
                            palette[i] = GetGray(image.Palette.GetColor(i));
                        }

                        // for each row of image
                        for (int y = 0; y < height; y++)
                        {
                            // if image has format "Indexed4"
                            if (readByPixels)
                                src.ReadIndexed4Row(width, y, rowBuffer);
                            else
                                src.ReadRowDataUnsafe(y, rowBuffer, 0, srcRowLength);

                            // for each pixel of row
                            for (int x = 0; x < width; x++)
                            {
                                // Each source byte is a palette index, and palette[index] is the
                                // gray value precomputed for that palette entry.
                                destRowBuffer[destRowBufferPos++] = palette[rowBuffer[x]];
                            }

                            progressCounter.SetProgressPart(y);
                            if (progressCounter.IsProgressChanged() &&
                                !RaiseProgress(progressCounter.ProgressPercent, true))
                            {
                                aborted = true;
                                break;
                            }

                            // When the loop breaks on cancel, this step is skipped, which is
                            // harmless because the buffer is then discarded.
                            destRowBufferPos += rowAlign;
                        }
                    }
                    break;

                case Vintasoft.Imaging.PixelFormat.Gray16:
                    {
                        // The lookup table maps each 8-bit level i to GetGray(i, i, i), so GetGray
                        // runs 256 times rather than once per pixel.
                        byte[] convertToGray16 = new byte[256];
                        for (int i = 0; i < 256; i++)
                        {
                            byte gray16 = (byte)i;
                            convertToGray16[i] = GetGray(gray16, gray16, gray16);
                        }

                        // Gray16 rows carry two bytes per pixel, so x walks the row in byte steps
                        // of 2.
                        int lineWidth = width * 2;

                        // for each row of image
                        for (int y = 0; y < height; y++)
                        {
                            src.ReadRowDataUnsafe(y, rowBuffer, 0, srcRowLength);

                            // for each pixel of row
                            for (int x = 0; x < lineWidth; x += 2)
                            {
                                // The sample is assembled low byte first: bytes 0x34 then 0x12
                                // give 0x1234. LinearConvert16BitTo8Bit reduces it to the 8-bit
                                // level that indexes the table.
                                destRowBuffer[destRowBufferPos++] = convertToGray16[
                                    Vintasoft.Imaging.ImageColors.ColorBase.LinearConvert16BitTo8Bit(
                                        (ushort)((rowBuffer[x + 1] << 8) | (rowBuffer[x])))];
                            }
                            progressCounter.SetProgressPart(y);
                            if (progressCounter.IsProgressChanged() &&
                                !RaiseProgress(progressCounter.ProgressPercent, true))
                            {
                                aborted = true;
                                break;
                            }

                            destRowBufferPos += rowAlign;
                        }
                    }
                    break;

                default:
                    // for each row of image
                    for (int y = 0; y < height; y++)
                    {
                        // read the row data in buffer
                        int srcOffset = 0;
                        src.ReadRowDataUnsafe(y, rowBuffer, 0, srcRowLength);

                        int x;
                        byte red;
                        byte green;
                        byte blue;

                        // for each pixel of row
                        for (x = 0; x < width; x++)
                        {
                            // Bytes come in blue, green, red order. For the 4-byte layout, the
                            // byte at offset 3 is skipped by the colorStep advance.
                            blue = rowBuffer[srcOffset];
                            green = rowBuffer[srcOffset + 1];
                            red = rowBuffer[srcOffset + 2];

                            // get result color
                            destRowBuffer[destRowBufferPos] = GetGray(red, green, blue);

                            destRowBufferPos++;
                            // colorStep is 3 or 4 depending on the read format chosen at the top
                            // of the method.
                            srcOffset += colorStep;
                        }

                        // goto next row of destination image
                        destRowBufferPos += rowAlign;

                        // set progress
                        progressCounter.SetProgressPart(y);
                        if (progressCounter.IsProgressChanged() &&
                            !RaiseProgress(progressCounter.ProgressPercent, true))
                        {
                            aborted = true;
                            break;
                        }
                    }
                    break;
            }
            // The source manipulator is closed before the cancel check, so it is released on both
            // the cancel and the success path.
            src.Close();
            image.ClosePixelManipulator(false);

            // On cancel, the new image is released and disposed, and false is returned without
            // calling SetImage, so the source image is left as it was.
            if (aborted)
            {
                dest.Close();
                newImage.ClosePixelManipulator(false);
                newImage.Dispose();
                return false;
            }

            // write image data
            dest.WriteRowDataUnsafe(0, destRowBuffer, 0, destRowBuffer.Length);
            // The destination manipulator is closed after the bulk write and before the palette is
            // set and the image handed over.
            dest.Close();
            newImage.ClosePixelManipulator(false);

            // The palette is filled only after all pixel data is written. SetImage then places the
            // new Indexed8 image into the image passed in, which is what makes the processing in
            // place.
            CreateRedPalette(newImage.Palette);
            image.SetImage(newImage);
            return true;
        }
    }
}
