/*
 * Converts an image into one of three target formats (Bgr32, Bgra32 or Bgra64), chosen when the
 * command is constructed. It allocates a new image in the target format and fills it row by row
 * from the source. ProcessImage picks a routine based on the source format. The routines shown
 * lock the source for reading and the destination for writing through pixel manipulators, build
 * each output row as four bytes per pixel, and report progress from 10 up to 100. If a progress
 * handler cancels, a routine unlocks and closes both manipulators and returns false, and
 * ProcessImage then disposes the new image. ProcessImageInPlace replaces the source only on
 * success, and the alpha-preservation flag set through SetKeepAlpha is carried to clones by
 * CopyTo.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    /// <summary>
    /// Convert image data to 32-bits RGB format.
    /// </summary>
    partial class PixelFormatConverter : ProcessingCommandBase
    {
        /// <summary>
        /// Target format of the conversion; the constructor restricts it to Bgr32, Bgra32 or
        /// Bgra64, and GetOutputPixelFormat, Clone and ProcessImage all read it.
        /// </summary>
        PixelFormat pixelFormat;

        /// <summary>
        /// Processing parameter: alpha channel preservation mode.
        /// </summary>
        bool alphaPreservationMode = false;


        /// <summary>
        /// Initializes a new instance of the <see cref="PixelFormatConverter"/> class.
        /// </summary>
        internal PixelFormatConverter()
            : this(PixelFormat.Bgr32)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PixelFormatConverter"/> class.
        /// </summary>
        internal PixelFormatConverter(PixelFormat pixelFormat)
        {
            // Any other format, such as Bgr24, throws here, so a constructed instance never holds
            // an unsupported target.
            switch (pixelFormat)
            {
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                case PixelFormat.Bgra64:
                    this.pixelFormat = pixelFormat;
                    break;

                default:
                    // The command name and the rejected format name are passed, in that order, to
                    // the localized message template.
                    throw new ImageProcessingException(String.Format(System.Globalization.CultureInfo.InvariantCulture, StringTable.GetUnsupportedPixelFormatMessage(), this.Name, pixelFormat.ToString()));
            }
        }

        /// <summary>
        /// Gets name of command.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override string Name
        {
            get { return StringTable.GetConvertCommandName(); }
        }

        /// <summary>
        /// Sets alpha channel preservation mode.
        /// </summary>
        internal void SetKeepAlpha(bool value)
        {
            // Only the field is set here; the new value affects conversions run after the call and
            // is copied to clones by CopyTo.
            this.alphaPreservationMode = value;
        }

        /// <summary>
        /// Returns resulting image pixel format after execution of command with image specified by pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">Specifies pixel format of image for command.</param>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // Every supported input maps to the same single target format; an unsupported input
            // yields Undefined instead.
            if (IsPixelFormatSupported(inputPixelFormat))
                return this.pixelFormat;
            else
                return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a new copy of the image converting command with same parameters.
        /// </summary>
        /// <returns>
        /// A new <see cref="ProcessingCommandBase"/> object that is a copy of the current command.
        /// </returns>
        public override object Clone()
        {
            // The stored format already passed the constructor check, so this cannot throw; CopyTo
            // then carries over base settings and the alpha flag.
            PixelFormatConverter command = new PixelFormatConverter(pixelFormat);
            CopyTo(command);
            return command;
        }

        /// <summary>
        /// Converts an image to RGB format.
        /// </summary>
        /// <param name="sourceImage">The source image.</param>
        /// <param name="processedImage">The processed image.</param>
        /// <returns><b>True</b> if image is converted; otherwise, <b>false</b>.</returns>
        protected override bool ProcessImage(VintasoftImage sourceImage, out VintasoftImage processedImage)
        {
            VintasoftImage image = sourceImage;
            // The image is already in the target format, so nothing is allocated, processedImage
            // stays null and false is returned, and ProcessImageInPlace leaves the image
            // untouched.
            if (image.PixelFormat == this.pixelFormat)
            {
                processedImage = null;
                return false;
            }
            int width = image.Width;
            int height = image.Height;
            // The result is allocated at full size before dispatch and takes the source
            // resolution.
            VintasoftImage result = new VintasoftImage(width, height, this.pixelFormat);
            result.Resolution = image.Resolution;

            bool failed = false;
            switch (image.PixelFormat)
            {
                case PixelFormat.Indexed1:
                case PixelFormat.BlackWhite:
                    failed = !ConvertBlackWhite(image, result);
                    break;
                case PixelFormat.Indexed4:
                case PixelFormat.Indexed8:
                case PixelFormat.Gray8:
                    failed = !ConvertIndexed(image, result);
                    break;
                case PixelFormat.Gray16:
                    failed = !ConvertGray16(image, result);
                    break;
                case PixelFormat.Bgr24:
                    failed = !ConvertBgr24(image, result);
                    break;
                case PixelFormat.Bgr48:
                    failed = !ConvertBgr48(image, result);
                    break;
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                    // The pixels are copied verbatim when alpha is to be kept, or when source and
                    // target are either both Bgr32 or both not Bgr32; otherwise alpha is forced to
                    // 255. For example, Bgra32 to Bgr32 with keep-alpha off compares false with
                    // true, so SetOpaqueAlpha runs.
                    bool isSourceBgr32 = image.PixelFormat == PixelFormat.Bgr32;
                    bool isTargetBgr32 = this.pixelFormat == PixelFormat.Bgr32;
                    if (GetKeepAlpha() || isSourceBgr32 == isTargetBgr32)
                        failed = !CopyBgra32(image, result);
                    else
                        failed = !SetOpaqueAlpha(image, result);
                    break;
                case PixelFormat.Bgra64:
                    // Only a Bgr32 target without alpha preservation takes the dedicated
                    // reduction; a Bgra32 target, or any target with keep-alpha on, goes through
                    // ConvertBgra64.
                    if (this.pixelFormat == PixelFormat.Bgr32 && !GetKeepAlpha())
                        failed = !ConvertBgra64ToBgr32(image, result);
                    else
                        failed = !ConvertBgra64(image, result);
                    break;
            }

            processedImage = result;
            // On failure, which the routines shown report when progress is cancelled, the new
            // image is disposed and false is returned.
            if (failed)
            {
                result.Dispose();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts an image in-place.
        /// </summary>
        /// <param name="image">The source image.</param>
        /// <returns><b>True</b> if image is converted; otherwise, <b>false</b>.</returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            VintasoftImage processedImage;
            if (ProcessImage(image, out processedImage))
            {
                // The caller's image content is replaced with the converted result only when
                // ProcessImage returned true.
                image.SetImage(processedImage);
                return true;
            }
            return false; ;
        }

        /// <summary>
        /// Copies the command to the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);

            // The cast throws InvalidCastException if the target is not a PixelFormatConverter, so
            // copying works only between converters.
            PixelFormatConverter converter = (PixelFormatConverter)command;

            converter.alphaPreservationMode = this.alphaPreservationMode;
        }

        /// <summary>
        /// Make 8-bpp image RGB.
        /// </summary>
        bool ConvertIndexed(VintasoftImage image8bpp, VintasoftImage bgr32Image)
        {
            int width = image8bpp.Width;
            int height = image8bpp.Height;
            PixelFormat sourcePixelFormat = image8bpp.PixelFormat;

            bool isIndexed4 = sourcePixelFormat == PixelFormat.Indexed4;

            // get the palette into the array
            int[] palette = image8bpp.Palette.GetAsArray();
            int paletteLength = palette.Length;
            byte[] red = new byte[paletteLength];
            byte[] green = new byte[paletteLength];
            byte[] blue = new byte[paletteLength];
            byte[] alpha = new byte[paletteLength];
            // Each packed ARGB palette entry is split into per-channel lookup tables indexed by
            // pixel value; for example, 0x80FF0000 gives alpha 128, red 255, green 0 and blue 0.
            for (int i = 0; i < paletteLength; i++)
            {
                // get alpha component
                alpha[i] = (byte)((palette[i] >> 24) & 0xff);
                // get red component
                red[i] = (byte)((palette[i] >> 16) & 0xff);
                // get green component
                green[i] = (byte)((palette[i] >> 8) & 0xff);
                // get blue component
                blue[i] = (byte)(palette[i] & 0xff);
            }

            Rectangle rect = new Rectangle(0, 0, width, height);
            PixelManipulator sourceManipulator = image8bpp.GetPixelManipulator();
            sourceManipulator.LockBitmapPixels(rect, BitmapLockMode.Read, sourcePixelFormat);

            // Stride may be negative, hence Math.Abs. Indexed4 packs two pixels per byte, while
            // the loop below reads one byte per pixel, so the buffer is doubled: a stride of 50
            // yields room for 100 entries.
            int rowLength = isIndexed4 ? Math.Abs(sourceManipulator.Stride) * 2 : Math.Abs(sourceManipulator.Stride);

            byte[] sourceRow = new byte[rowLength];

            PixelManipulator destManipulator = bgr32Image.GetPixelManipulator();
            // The destination is locked as Bgra32, so each output row is built as B, G, R, A bytes
            // per pixel.
            destManipulator.LockBitmapPixels(rect, BitmapLockMode.Write, PixelFormat.Bgra32);

            byte[] destRow = new byte[Math.Abs(destManipulator.Stride)];

            int destIndex = 0;


            // raise progress event
            if (!RaiseProgress(10, true))
            {
                // On cancellation before any row, the destination is released first and then the
                // source, each being unlocked before it is closed.
                destManipulator.UnlockPixels();
                bgr32Image.ClosePixelManipulator(false);

                sourceManipulator.UnlockPixels();
                image8bpp.ClosePixelManipulator(false);
                return false;
            }

            // Progress starts at 10 and rises by 90/height per row, reaching 100 on the last row;
            // a height of 300 gives steps of 0.3.
            float progressStep = 90.0f / height;
            float progress = 10; // initial progress

            for (int y = 0; y < height; y++)
            {
                //  get row of pixels to the 8-bpp array
                if (isIndexed4)
                    sourceManipulator.ReadIndexed4Row(width, y, sourceRow);
                else
                    sourceManipulator.ReadRowData(y, sourceRow);

                // convert row of pixels
                destIndex = 0;
                // Each source byte is a palette index whose four table entries go to destIndex
                // through destIndex+3, with destIndex advancing by 4 per pixel.
                for (int x = 0; x < width; x++)
                {
                    // get next index from array                
                    byte index = sourceRow[x];
                    // set RGB components
                    destRow[destIndex] = blue[index]; // blue
                    destRow[destIndex + 1] = green[index]; // green
                    destRow[destIndex + 2] = red[index]; // red
                    destRow[destIndex + 3] = alpha[index]; // alpha

                    destIndex += 4;
                }
                // modify image data
                destManipulator.WriteRowData(y, destRow);

                // raise progress event
                progress += progressStep;
                // A false return from the progress handler stops mid-image; both locks are
                // released here, and ProcessImage disposes the partly written result.
                if (!RaiseProgress(progress, true))
                {
                    destManipulator.UnlockPixels();
                    bgr32Image.ClosePixelManipulator(false);

                    sourceManipulator.UnlockPixels();
                    image8bpp.ClosePixelManipulator(false);
                    return false;
                }
            }
            destManipulator.UnlockPixels();
            bgr32Image.ClosePixelManipulator(false);

            sourceManipulator.UnlockPixels();
            image8bpp.ClosePixelManipulator(false);
            return true;
        }

        /// <summary>
        /// Make 24-bpp image RGB.
        /// </summary>
        bool ConvertBgr24(VintasoftImage image24Bpp, VintasoftImage bgr32Image)
        {
            int width = image24Bpp.Width;
            int height = image24Bpp.Height;

            Rectangle rect = new Rectangle(0, 0, width, height);
            PixelManipulator sourceManipulator = image24Bpp.GetPixelManipulator();
            sourceManipulator.LockBitmapPixels(rect, BitmapLockMode.Read, PixelFormat.Bgr24);

            // The buffer is sized to the absolute stride of one source row, so a full row of
            // three-byte pixels plus any padding fits.
            byte[] sourceRow = new byte[Math.Abs(sourceManipulator.Stride)];

            PixelManipulator destManipulator = bgr32Image.GetPixelManipulator();
            destManipulator.LockBitmapPixels(rect, BitmapLockMode.Write, PixelFormat.Bgra32);

            byte[] destRow = new byte[Math.Abs(destManipulator.Stride)];

            int sourceIndex = 0;
            int destIndex = 0;

            // raise progress event
            if (!RaiseProgress(10, true))
            {
                destManipulator.UnlockPixels();
                bgr32Image.ClosePixelManipulator(false);

                sourceManipulator.UnlockPixels();
                image24Bpp.ClosePixelManipulator(false);
                return false;
            }

            float progressStep = 90.0f / height;
            float progress = 10; // initial progress

            for (int y = 0; y < height; y++)
            {
                //  get row of pixels to the 24-bpp array
                sourceManipulator.ReadRowData(y, sourceRow);

                // convert row of pixels
                sourceIndex = 0;
                destIndex = 0;
                // B, G and R are copied unchanged and alpha is set to 255; pixel 2 reads source
                // bytes 6 to 8 and writes destination bytes 8 to 11.
                for (int x = 0; x < width; x++)
                {
                    // add 24-bpp pixel to the 32-bpp array
                    destRow[destIndex] = sourceRow[sourceIndex];
                    destRow[destIndex + 1] = sourceRow[sourceIndex + 1];
                    destRow[destIndex + 2] = sourceRow[sourceIndex + 2];
                    destRow[destIndex + 3] = 255; // non-transparent

                    sourceIndex += 3; // go to the next 24-bpp pixel
                    destIndex += 4; // go to the next 32-bpp pixel
                }
                // modify image pixels
                destManipulator.WriteRowData(y, destRow);

                // raise progress event
                progress += progressStep;
                if (!RaiseProgress(progress, true))
                {
                    destManipulator.UnlockPixels();
                    bgr32Image.ClosePixelManipulator(false);

                    sourceManipulator.UnlockPixels();
                    image24Bpp.ClosePixelManipulator(false);
                    return false;
                }
            }
            // Normal completion releases the locks in the same destination-then-source order as
            // the cancellation paths.
            destManipulator.UnlockPixels();
            bgr32Image.ClosePixelManipulator(false);

            sourceManipulator.UnlockPixels();
            image24Bpp.ClosePixelManipulator(false);
            return true;
        }

        /// <summary>
        /// Make 32-bpp image.
        /// </summary>
        bool CopyBgra32(VintasoftImage bgr32Image, VintasoftImage image)
        {
            int width = bgr32Image.Width;
            int height = bgr32Image.Height;

            Rectangle rect = new Rectangle(0, 0, width, height);
            PixelManipulator sourceManipulator = bgr32Image.GetPixelManipulator();
            sourceManipulator.LockBitmapPixels(rect, BitmapLockMode.Read, PixelFormat.Bgra32);

            PixelManipulator destManipulator = image.GetPixelManipulator();
            destManipulator.LockBitmapPixels(rect, BitmapLockMode.Write, PixelFormat.Bgra32);

            // raise progress event
            if (!RaiseProgress(10, true))
            {
                destManipulator.UnlockPixels();
                image.ClosePixelManipulator(false);

                sourceManipulator.UnlockPixels();
                bgr32Image.ClosePixelManipulator(false);
                return false;
            }

            float progressStep = 90.0f / height;
            float progress = 10; // initial progress

            // Only width*4 pixel bytes per row are moved, through the offset and length overloads,
            // so any stride padding is not copied.
            int rowLength = width * 4;
            byte[] row = new byte[rowLength];

            for (int y = 0; y < height; y++)
            {
                //  get the row of pixels
                sourceManipulator.ReadRowData(y, row, 0, rowLength);
                destManipulator.WriteRowData(y, row, 0, rowLength);

                // raise progress event
                progress += progressStep;
                if (!RaiseProgress(progress, true))
                {
                    destManipulator.UnlockPixels();
                    image.ClosePixelManipulator(false);

                    sourceManipulator.UnlockPixels();
                    bgr32Image.ClosePixelManipulator(false);
                    return false;
                }
            }
            destManipulator.UnlockPixels();
            image.ClosePixelManipulator(false);

            sourceManipulator.UnlockPixels();
            bgr32Image.ClosePixelManipulator(false);
            return true;
        }

        /// <summary>
        /// Make 32-bpp image with opaque alpha channel.
        /// </summary>
        bool SetOpaqueAlpha(VintasoftImage bgra32Image, VintasoftImage bgrImage)
        {
            int width = bgra32Image.Width;
            int height = bgra32Image.Height;

            Rectangle rect = new Rectangle(0, 0, width, height);
            PixelManipulator sourceManipulator = bgra32Image.GetPixelManipulator();
            sourceManipulator.LockBitmapPixels(rect, BitmapLockMode.Read, PixelFormat.Bgra32);

            PixelManipulator destManipulator = bgrImage.GetPixelManipulator();
            destManipulator.LockBitmapPixels(rect, BitmapLockMode.Write, PixelFormat.Bgra32);

            // raise progress event
            if (!RaiseProgress(10, true))
            {
                destManipulator.UnlockPixels();
                bgrImage.ClosePixelManipulator(false);

                sourceManipulator.UnlockPixels();
                bgra32Image.ClosePixelManipulator(false);
                return false;
            }

            float progressStep = 90.0f / height;
            float progress = 10; // initial progress

            // Each row is read, patched and written back from this one buffer, sized to the
            // absolute source stride.
            byte[] row = new byte[Math.Abs(sourceManipulator.Stride)];

            // convert image
            for (int y = 0; y < height; y++)
            {
                //  get row of pixels to the 32-bpp array
                sourceManipulator.ReadRowData(y, row);

                int alphaIndex = 3;

                // Alpha sits at every fourth byte starting at index 3 (3, 7, 11, ...); only those
                // bytes are overwritten, and the colour bytes pass through unchanged.
                for (int x = 0; x < width; x++)
                {
                    row[alphaIndex] = 255;
                    alphaIndex += 4;
                }
                // modify image pixels
                destManipulator.WriteRowData(y, row);

                // raise progress event
                progress += progressStep;
                if (!RaiseProgress(progress, true))
                {
                    destManipulator.UnlockPixels();
                    bgrImage.ClosePixelManipulator(false);

                    sourceManipulator.UnlockPixels();
                    bgra32Image.ClosePixelManipulator(false);
                    return false;
                }
            }
            destManipulator.UnlockPixels();
            bgrImage.ClosePixelManipulator(false);

            sourceManipulator.UnlockPixels();
            bgra32Image.ClosePixelManipulator(false);
            return true;
        }
    }
}
