using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using Vintasoft.Imaging;
using ColorConversion;

namespace Vintasoft.Imaging.ImageProcessing.Color
{
    /// <summary>
    /// Sets the alpha channel mask for image.
    /// </summary>
    public class SetAlphaChannelMaskCommand : ProcessingCommandWithRegion
    {

        #region Fields

        /// <summary>
        /// Mask image for alpha channel processing.
        /// </summary>
        private VintasoftImage _mask;

        #endregion



        #region Constructors

        /// <overloads>Initializes a new instance of the <see cref="SetAlphaChannelMaskCommand"/> class.</overloads>
        /// <summary>
        /// Initializes a new instance of the <see cref="SetAlphaChannelMaskCommand"/> class.
        /// </summary>
        public SetAlphaChannelMaskCommand()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SetAlphaChannelMaskCommand"/> class.
        /// </summary>
        /// <param name="mask">The image mask for the alpha channel.</param>
        /// <remarks>
        /// <para>
        /// <paramref name="mask"/> is 1- or 8-bpp image, 
        /// where the brightness of mask pixel defines the alpha value:
        /// black pixels - fully transparent pixels,
        /// white pixels - fully opaque pixels.
        /// </para>
        /// </remarks>
        public SetAlphaChannelMaskCommand(VintasoftImage mask)
        {
            _mask = mask;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets name of the command.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Set alpha channel mask";
            }
        }

        /// <summary>
        /// Gets or sets an image mask which will be placed into alpha channel.
        /// </summary>
        /// <value>The image mask which is placed into alpha channel.</value>
        [DefaultValue(null)]
        [Description("1- or 8-bpp image mask for the alpha channel.")]
        public VintasoftImage Mask
        {
            get
            {
                return _mask;
            }
            set
            {
                _mask = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns output pixel format for image with specified pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">The pixel format of input image.</param>
        /// <returns>The pixel format of output image.</returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // Bgra64 keeps its depth. Every other supported format becomes Bgra32. Unsupported
            // formats give Undefined.
            if (IsPixelFormatSupported(inputPixelFormat))
            {
                if (inputPixelFormat == PixelFormat.Bgra64)
                    return PixelFormat.Bgra64;

                return PixelFormat.Bgra32;
            }
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Copies the <see cref="SetAlphaChannelMaskCommand"/> parameters to specified <see cref="ProcessingCommandBase"/>.
        /// </summary>
        /// <param name="command">The <see cref="ProcessingCommandBase"/> object, where parameters should be copied.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);

            // Throws InvalidCastException if the command is not a SetAlphaChannelMaskCommand.
            SetAlphaChannelMaskCommand setAlphaChannelMaskCommand = (SetAlphaChannelMaskCommand)command;
            // Only the reference is copied, so the clone and this command use the same mask image.
            setAlphaChannelMaskCommand.Mask = Mask;
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public override object Clone()
        {
            // Parameters are copied through CopyTo so that Clone and CopyTo stay consistent.
            SetAlphaChannelMaskCommand command = new SetAlphaChannelMaskCommand();
            CopyTo(command);
            return command;
        }

        /// <summary>
        /// Processes the image inplace.
        /// </summary>
        /// <param name="image">The processing image.</param>
        /// <returns>
        /// <b>True</b> - if the image is processed succesfully;
        /// <b>false</b> - if the image is processed with errors.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // These checks run before any pixel format change, so a missing or wrong-depth mask
            // leaves the image untouched.
            if (_mask == null)
                throw new ImageProcessingException("The mask is undefined!");
            if (_mask.BitsPerPixel != 1 && _mask.BitsPerPixel != 8)
                throw new ImageProcessingException("Mask should be 1 bpp or 8 bpp!");

            // The region is bounded by the image; the mask size bounds it further below.
            Rectangle region = GetSafeRegionOfInterest(image);

            // align size between mask and processing region
            if (_mask.Width < region.Width)
                region.Width = _mask.Width;
            if (_mask.Height < region.Height)
                region.Height = _mask.Height;

            // create a map for converting mask image to 8 bit grayscale image
            byte[] grayscaleMap = new byte[_mask.BitsPerPixel == 1 ? 2 : 256];
            int[] maskPalette = _mask.Palette.GetAsArray();
            for (int i = 0; i < maskPalette.Length; i++)
            {
                int color = maskPalette[i];
                // Averages the blue, green and red bytes of the palette entry. The bytes are
                // widened to int before adding, so the sum (at most 765) cannot overflow. For
                // example, white 0xFFFFFF gives (255+255+255)/3 = 255 and mid-gray 0x808080 gives
                // 128.
                grayscaleMap[i] = (byte)(((byte)color + (byte)(color >> 8) + (byte)(color >> 16)) / 3);
            }

            PixelFormat workingFormat = PixelFormat.Undefined;
            // These formats are converted in place before the main switch so that only the formats
            // it handles reach it. Bgr48 goes to Bgra64 to keep its 16-bit channels.
            switch (image.PixelFormat)
            {
                case PixelFormat.Indexed4:
                case PixelFormat.Bgr555:
                case PixelFormat.Bgr565:
                case PixelFormat.Gray16:
                    workingFormat = PixelFormat.Bgra32;
                    break;
                case PixelFormat.Bgr48:
                    workingFormat = PixelFormat.Bgra64;
                    break;
            }

            if (workingFormat != PixelFormat.Undefined)
            {
                ChangePixelFormatCommand changePixelFormatCommand = new ChangePixelFormatCommand(workingFormat);
                changePixelFormatCommand.IsNested = true;
                changePixelFormatCommand.ExecuteInPlace(image);
            }

            // 64-bit data is read through the 32-bit row converters, so the converter is given the
            // 32-bit equivalent format.
            PixelFormat inputFormat = image.PixelFormat;
            if (inputFormat == PixelFormat.Bgra64)
                inputFormat = PixelFormat.Bgra32;
            if (inputFormat == PixelFormat.Bgr48)
                inputFormat = PixelFormat.Bgr24;

            VintasoftImage outputImage;
            // Bgra32 input, including Bgra64 read as Bgra32, is written back into the same image.
            // Only the alpha bytes change, plus colour copies in the converter.
            if (inputFormat == PixelFormat.Bgra32)
            {
                outputImage = image;
            }
            else
            {
                PixelFormat outputFormat = image.PixelFormat == PixelFormat.Bgra64 ? PixelFormat.Bgra64 : PixelFormat.Bgra32;
                // With a region of interest, or a mask smaller than the image, pixels outside the
                // processed region must survive, so the whole image is converted first. Otherwise,
                // a blank image of the same size and resolution is created.
                if (RegionOfInterest != null || region.Width < image.Width || region.Height < image.Height)
                {
                    ChangePixelFormatCommand changePixelFormatCommand = new ChangePixelFormatCommand(outputFormat);
                    changePixelFormatCommand.IsNested = true;
                    outputImage = changePixelFormatCommand.Execute(image);
                }
                else
                {
                    outputImage = new VintasoftImage(image.Width, image.Height, outputFormat);
                    outputImage.Resolution = image.Resolution;
                }
            }

            // The output side is always described as Bgra32, matching the row methods, which write
            // 4 bytes per pixel.
            PixelRegionConverter info = new PixelRegionConverter(region, image, inputFormat, outputImage, PixelFormat.Bgra32);

            bool result;
            try
            {
                // open the mask for reading
                PixelManipulator maskManipulator = _mask.GetPixelManipulator();
                // The lock starts at the mask origin and has the clipped region size, so mask
                // pixel (x, y) supplies alpha for region pixel (x, y).
                maskManipulator.LockPixelsForSerialAccess(
                    new Rectangle(0, 0, region.Width, region.Height),
                    BitmapLockMode.Read,
                    _mask.PixelFormat);

                try
                {
                    switch (inputFormat)
                    {
                        case PixelFormat.Indexed1:
                        case PixelFormat.BlackWhite:
                            result = ProcessPixelRows_Convert1bppIndexedTo_Bgra32(info, maskManipulator, grayscaleMap);
                            break;

                        case PixelFormat.Indexed8:
                        case PixelFormat.Gray8:
                            result = ProcessPixelRows_Convert8bppIndexedTo_Bgra32(info, maskManipulator, grayscaleMap);
                            break;

                        case PixelFormat.Bgr24:
                            result = ProcessPixelRows_ConvertBgr24To_Bgra32(info, maskManipulator, grayscaleMap);
                            break;

                        case PixelFormat.Bgr32:
                        case PixelFormat.Bgra32:
                            result = ProcessPixelRows_ConvertBgr32_Bgra32To_Bgra32(info, maskManipulator, grayscaleMap);
                            break;

                        default:
                            throw new NotSupportedException();
                    }
                }
                finally
                {
                    // The pixels are unlocked before the manipulator is closed. This runs even
                    // when a row method throws or the format is not supported.
                    maskManipulator.UnlockPixels();
                    _mask.ClosePixelManipulator(false);
                }
            }
            finally
            {
                // The converter is disposed even if locking the mask or processing fails.
                if (info != null)
                    ((IDisposable)info).Dispose();
            }

            // When a separate output image was used, its content replaces the processed image.
            // When processing was in place, nothing more is needed.
            if (image != outputImage)
                image.SetImage(outputImage);

            return result;
        }

        /// <summary>
        /// Processes 1-bit color depth RGB pixel rows on the specified information and converts processing results to 32-bit RGBA pixel rows.
        /// </summary>
        /// <param name="info">Information about the pixel rows which must be processed.</param>
        /// <param name="manipulator">Allows to read the pixels of the mask image.</param>
        /// <param name="grayscaleMap">A grayscale map - key: mask palette color, value: mask grayscale color (equivalent of the separate alpha channel color).</param>
        /// <returns>
        /// <b>True</b> - if pixel rows are processed succesfully;
        /// <b>false</b> - if pixel rows are processed with errors.
        /// </returns>
        private bool ProcessPixelRows_Convert1bppIndexedTo_Bgra32(PixelRegionConverter info, PixelManipulator manipulator, byte[] grayscaleMap)
        {
            // This flag is about the mask depth, not the input image depth. It decides how mask
            // values are read per pixel.
            bool contains8bitPixelDepthMask = manipulator.Image.BitsPerPixel == 8;

            // The width of the locked mask area equals the clipped region width.
            int width = manipulator.GetLockRectangle().Width;

            // create a progress state, that is used for progress event raising
            ProgressCounter progressState = null;
            if (IsProgressChangedHandled())
                progressState = new ProgressCounter(manipulator.GetLockRectangle().Height);

            // colors
            byte[] source = info.GetSourceRow();
            byte[] dest = info.GetOutputRow();

            byte[] imageBuffer = manipulator.SerialBuffer;

            // The two palette colours of the 1-bpp input select the RGB for bit 0 and bit 1.
            int color = info.SourcePalette.GetColor(0);
            byte r0 = (byte)(color >> 16);
            byte g0 = (byte)(color >> 8);
            byte b0 = (byte)(color);

            color = info.SourcePalette.GetColor(1);
            byte r1 = (byte)(color >> 16);
            byte g1 = (byte)(color >> 8);
            byte b1 = (byte)(color);

            do
            {
                manipulator.ReadRowAndMoveToNext();

                int destIndex = 0; // row position

                byte sourceByte = 0;
                // Starting at 7 makes the first pixel load a fresh byte. After that, each step
                // shifts left so the current pixel's bit is the top bit. For example, byte 0xA0
                // yields the bits 1, 0, 1, 0 for pixels 0 to 3.
                int sourceBitIndex = 7;

                if (contains8bitPixelDepthMask)
                {
                    for (int x = 0; x < width; x++, destIndex += 4)
                    {
                        // load color depth value
                        if (sourceBitIndex == 7)
                        {
                            sourceBitIndex = 0;
                            sourceByte = source[x >> 3];
                        }
                        else
                        {
                            sourceBitIndex++;
                            sourceByte <<= 1;
                        }

                        // convert 1bit color into RGB color
                        if (sourceByte < 128)
                        {
                            dest[destIndex] = b0;
                            dest[destIndex + 1] = g0;
                            dest[destIndex + 2] = r0;
                        }
                        else
                        {
                            dest[destIndex] = b1;
                            dest[destIndex + 1] = g1;
                            dest[destIndex + 2] = r1;
                        }

                        // set alpha
                        dest[destIndex + 3] = grayscaleMap[imageBuffer[x]];
                    }
                }
                else
                {
                    byte imageByte = 0;
                    for (int x = 0; x < width; x++, destIndex += 4)
                    {
                        // load color depth value
                        if (sourceBitIndex == 7)
                        {
                            sourceBitIndex = 0;
                            sourceByte = source[x >> 3];
                            // The 1-bpp mask is unpacked in step with the input bits, 8 pixels per
                            // byte.
                            imageByte = imageBuffer[x >> 3];
                        }
                        else
                        {
                            sourceBitIndex++;
                            sourceByte <<= 1;
                            imageByte <<= 1;
                        }

                        // convert 1bpp RGB color into RGB color
                        if (sourceByte < 128)
                        {
                            dest[destIndex] = b0;
                            dest[destIndex + 1] = g0;
                            dest[destIndex + 2] = r0;
                        }
                        else
                        {
                            dest[destIndex] = b1;
                            dest[destIndex + 1] = g1;
                            dest[destIndex + 2] = r1;
                        }

                        // set alpha
                        dest[destIndex + 3] = grayscaleMap[imageByte < 128 ? 0 : 1];
                    }
                }

                // check if we need to raise the progress event and so raise it
                if (progressState != null)
                {
                    // A false result from RaiseProgress means the user cancelled. The method then
                    // returns false at once, and the remaining rows are left unprocessed.
                    progressState.CurrentPosition += 1.0f;
                    if (progressState.IsNecessaryToRaiseProgressEvent)
                        if (!RaiseProgress(progressState.ProgressPercent, true))
                            return false;
                }

            } while (info.TryReadRow());

            return true;
        }

        /// <summary>
        /// Processes 8-bit color depth RGB pixel rows on the specified information and converts processing results to 32-bit RGBA pixel rows.
        /// </summary>
        /// <param name="info">Information about the pixel rows which must be processed.</param>
        /// <param name="manipulator">Allows to read the pixels of the mask image.</param>
        /// <param name="grayscaleMap">A grayscale map - key: mask palette color, value: mask grayscale color (equivalent of the separate alpha channel color).</param>
        /// <returns>
        /// <b>True</b> - if pixel rows are processed succesfully;
        /// <b>false</b> - if pixel rows are processed with errors.
        /// </returns>
        private bool ProcessPixelRows_Convert8bppIndexedTo_Bgra32(PixelRegionConverter info, PixelManipulator manipulator, byte[] grayscaleMap)
        {
            bool contains8bitPixelDepthMask = manipulator.Image.BitsPerPixel == 8;

            int width = manipulator.GetLockRectangle().Width;

            // create a progress state, that is used for progress event raising
            ProgressCounter progressState = null;
            if (IsProgressChangedHandled())
                progressState = new ProgressCounter(manipulator.GetLockRectangle().Height);

            // colors
            byte[] source = info.GetSourceRow();
            byte[] dest = info.GetOutputRow();

            byte[] imageBuffer = manipulator.SerialBuffer;

            // get indexed palette colors

            int[] pixels = info.SourcePalette.GetAsArray();
            // The arrays hold 256 entries so that any byte index is valid. Entries beyond the
            // output palette length stay black.
            byte[] r = new byte[256];
            byte[] g = new byte[256];
            byte[] b = new byte[256];

            for (int i = 0; i < pixels.Length; i++)
            {
                int color = pixels[i];
                r[i] = (byte)(color >> 16);
                g[i] = (byte)(color >> 8);
                b[i] = (byte)(color);
            }

            do
            {
                manipulator.ReadRowAndMoveToNext();

                int destIndex = 0; // row position

                if (contains8bitPixelDepthMask)
                {
                    for (int x = 0; x < width; x++)
                    {
                        // Each input byte is a palette index that selects the output RGB.
                        byte sourceValue = source[x];

                        dest[destIndex] = b[sourceValue];
                        dest[destIndex + 1] = g[sourceValue];
                        dest[destIndex + 2] = r[sourceValue];
                        dest[destIndex + 3] = grayscaleMap[imageBuffer[x]];

                        destIndex += 4;
                    }
                }
                else
                {
                    byte sourceByte = 0;
                    int sourceBitIndex = 7;

                    for (int x = 0; x < width; x++)
                    {
                        // load color depth value
                        if (sourceBitIndex == 7)
                        {
                            sourceBitIndex = 0;
                            // Only the mask is bit-packed here. Input pixels are still read one
                            // byte each.
                            sourceByte = imageBuffer[x >> 3];
                        }
                        else
                        {
                            sourceBitIndex++;
                            sourceByte <<= 1;
                        }

                        byte sourceValue = source[x];
                            
                        dest[destIndex] = b[sourceValue];
                        dest[destIndex + 1] = g[sourceValue];
                        dest[destIndex + 2] = r[sourceValue];
                        if (sourceByte < 128)
                            dest[destIndex + 3] = grayscaleMap[0];
                        else
                            dest[destIndex + 3] = grayscaleMap[1];

                        destIndex += 4;
                    }
                }

                // check if we need to raise the progress event and so raise it
                if (progressState != null)
                {
                    progressState.CurrentPosition += 1.0f;
                    if (progressState.IsNecessaryToRaiseProgressEvent)
                        if (!RaiseProgress(progressState.ProgressPercent, true))
                            return false;
                }

            } while (info.TryReadRow());

            return true;
        }

        /// <summary>
        /// Processes 24-bit color depth RGB pixel rows on the specified information and converts processing results to 32-bit RGBA pixel rows.
        /// </summary>
        /// <param name="info">Information about the pixel rows which must be processed.</param>
        /// <param name="manipulator">Allows to read the pixels of the mask image.</param>
        /// <param name="grayscaleMap">A grayscale map - key: mask palette color, value: mask grayscale color (equivalent of the separate alpha channel color).</param>
        /// <returns>
        /// <b>True</b> - if pixel rows are processed succesfully;
        /// <b>false</b> - if pixel rows are processed with errors.
        /// </returns>
        private bool ProcessPixelRows_ConvertBgr24To_Bgra32(PixelRegionConverter info, PixelManipulator manipulator, byte[] grayscaleMap)
        {
            bool contains8bitPixelDepthMask = manipulator.Image.BitsPerPixel == 8;

            int width = manipulator.GetLockRectangle().Width;

            // create a progress state, that is used for progress event raising
            ProgressCounter progressState = null;
            if (IsProgressChangedHandled())
                progressState = new ProgressCounter(manipulator.GetLockRectangle().Height);

            // colors
            byte[] source = info.GetSourceRow();
            byte[] dest = info.GetOutputRow();

            byte[] imageBuffer = manipulator.SerialBuffer;

            do
            {
                manipulator.ReadRowAndMoveToNext();

                if (contains8bitPixelDepthMask)
                {
                    for (int x = 0; x < width; x++)
                    {
                        // The input has 3 bytes per pixel and the output has 4. For example, x = 2
                        // reads source bytes 6 to 8 and writes dest bytes 8 to 11, with alpha at
                        // 11.
                        dest[4 * x] = source[3 * x];
                        dest[4 * x + 1] = source[3 * x + 1];
                        dest[4 * x + 2] = source[3 * x + 2];
                        dest[4 * x + 3] = grayscaleMap[imageBuffer[x]];
                    }
                }
                else
                {
                    byte sourceByte = 0;
                    int sourceBitIndex = 7;

                    for (int x = 0; x < width; x++)
                    {
                        // load color depth value
                        if (sourceBitIndex == 7)
                        {
                            sourceBitIndex = 0;
                            // Mask bits are unpacked most significant bit first, 8 pixels per mask
                            // byte.
                            sourceByte = imageBuffer[x >> 3];
                        }
                        else
                        {
                            sourceBitIndex++;
                            sourceByte <<= 1;
                        }
                        
                        dest[4 * x] = source[3 * x];
                        dest[4 * x + 1] = source[3 * x + 1];
                        dest[4 * x + 2] = source[3 * x + 2];

                        if (sourceByte < 128)
                            dest[4 * x + 3] = grayscaleMap[0];
                        else
                            dest[4 * x + 3] = grayscaleMap[1];
                    }
                }

                // check if we need to raise the progress event and so raise it
                if (progressState != null)
                {
                    progressState.CurrentPosition += 1.0f;
                    if (progressState.IsNecessaryToRaiseProgressEvent)
                        if (!RaiseProgress(progressState.ProgressPercent, true))
                            return false;
                }

            } while (info.TryReadRow());

            return true;
        }

        /// <summary>
        /// Processes 32-bit color depth RGB pixel rows on the specified information and converts processing results to 32-bit RGBA pixel rows.
        /// </summary>
        /// <param name="info">Information about the pixel rows which must be processed.</param>
        /// <param name="manipulator">Allows to read the pixels of the mask image.</param>
        /// <param name="grayscaleMap">A grayscale map - key: mask palette color, value: mask grayscale color (equivalent of the separate alpha channel color).</param>
        /// <returns>
        /// <b>True</b> - if pixel rows are processed succesfully;
        /// <b>false</b> - if pixel rows are processed with errors.
        /// </returns>
        private bool ProcessPixelRows_ConvertBgr32_Bgra32To_Bgra32(PixelRegionConverter info, PixelManipulator manipulator, byte[] grayscaleMap)
        {
            bool contains8bitPixelDepthMask = manipulator.Image.BitsPerPixel == 8;

            int width = manipulator.GetLockRectangle().Width;

            // create a progress state, that is used for progress event raising
            ProgressCounter progressState = null;
            if (IsProgressChangedHandled())
                progressState = new ProgressCounter(manipulator.GetLockRectangle().Height);

            // colors
            byte[] source = info.GetSourceRow();
            byte[] dest = info.GetOutputRow();

            byte[] imageBuffer = manipulator.SerialBuffer;

            do
            {
                manipulator.ReadRowAndMoveToNext();

                // xx counts pixels and id is the byte offset of the pixel in the output row.
                int xx = 0;
                if (contains8bitPixelDepthMask)
                {
                    // if input and output buffers are the same or not
                    if (dest == source)
                    {
                        // if processing is performed in-place
                        int id = 3; // 3 is index of alpha component in pixel
                        while (xx < width)
                        {
                            dest[id] = grayscaleMap[imageBuffer[xx]];
                            id += 4;
                            xx++;
                        }
                    }
                    else
                    {
                        // if color components must be copied to output buffer
                        int id = 0;
                        // With separate buffers, the B, G and R bytes must be copied, or the
                        // output would keep its previous colour values.
                        while (xx < width)
                        {
                            dest[id] = source[id];
                            dest[id + 1] = source[id + 1];
                            dest[id + 2] = source[id + 2];
                            dest[id + 3] = grayscaleMap[imageBuffer[xx]];
                            xx++;
                            id += 4;
                        }
                    }
                }
                else
                {
                    byte sourceByte = 0;
                    int sourceBitIndex = 7;
                    // if input and output buffers are the same or not
                    if (dest == source)
                    {
                        // if processing is performed in-place
                        int id = 3; // 3 is index of alpha component in pixel
                        while (xx < width)
                        {
                            // load color depth value
                            if (sourceBitIndex == 7)
                            {
                                sourceBitIndex = 0;
                                sourceByte = imageBuffer[xx >> 3];
                            }
                            else
                            {
                                sourceBitIndex++;
                                sourceByte <<= 1;
                            }

                            dest[id] = grayscaleMap[sourceByte < 128? 0: 1];
                            id += 4;
                            xx++;
                        }
                    }
                    else
                    {
                        // if color components must be copied to output buffer
                        int id = 0;
                        while (xx < width)
                        {
                            // load color depth value
                            if (sourceBitIndex == 7)
                            {
                                sourceBitIndex = 0;
                                sourceByte = imageBuffer[xx >> 3];
                            }
                            else
                            {
                                sourceBitIndex++;
                                sourceByte <<= 1;
                            }

                            dest[id] = source[id];
                            dest[id + 1] = source[id + 1];
                            dest[id + 2] = source[id + 2];
                            dest[id + 3] = grayscaleMap[sourceByte < 128 ? 0 : 1];
                         
                            xx++;
                            id += 4;
                        }
                    }
                }

                // check if we need to raise the progress event and so raise it
                if (progressState != null)
                {
                    // Progress and cancellation are checked once per row, the same as in the other
                    // row methods.
                    progressState.CurrentPosition += 1.0f;
                    if (progressState.IsNecessaryToRaiseProgressEvent)
                        if (!RaiseProgress(progressState.ProgressPercent, true))
                            return false;
                }

            } while (info.TryReadRow());

            return true;
        }

        #endregion

    }
}
