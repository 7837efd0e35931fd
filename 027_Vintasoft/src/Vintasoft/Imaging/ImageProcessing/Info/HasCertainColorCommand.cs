using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using Vintasoft.Imaging.ImageColors;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Verifies that image has the color.
    /// </summary>
    public class HasCertainColorCommand : ProcessingCommandBase
    {
        #region Fields

        /// <summary>
        /// Holds the outcome of the last successful run; it stays unchanged when a run throws or
        /// reports failure.
        /// </summary>
        bool _result;
        /// <summary>
        /// The default search colour is opaque white, so a command built with the parameterless
        /// constructor still has a colour to search for.
        /// </summary>
        ColorBase _color = new Rgb24Color(255, 255, 255);
        bool _considerAlphaChannel = true;
        /// <summary>
        /// The width, in pixels, of the image being processed.
        /// </summary>
        int _width;

        #endregion



        #region Static members

        private static readonly string _ImageColorCannotBeConverted =
            ExceptionMessages.ImageColorCannotBeConverted;

        #endregion



        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="HasCertainColorCommand"/> class.
        /// </summary>
        public HasCertainColorCommand()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HasCertainColorCommand"/> class.
        /// </summary>
        /// <param name="color">The color.</param>
        public HasCertainColorCommand(ColorBase color)
        {
            // Goes through the property setter, so a null colour is rejected here as well.
            Color = color;
        }

        #endregion



        #region Properties

        /// <summary>
        ///  Gets the name of command.
        /// </summary>
        public override string Name
        {
            get
            {
                return ImagingActionNames.HasCertainColor;
            }
        }

        /// <summary>
        /// Gets a collection of pixel formats which are support by processing command.
        /// </summary>
        public override System.Collections.ObjectModel.ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                // Every format accepted here must have a matching case in ProcessImageInPlace; a
                // format without one reaches the default branch and throws
                // NotImplementedException.
                return ProcessingCommandBase.GetFormatsWithoutBgr16();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can modify image.
        /// </summary>
        public override bool CanModifyImage
        {
            get
            {
                // The command only reads pixels, so ProcessImageInPlace locks them in read mode
                // and always returns false.
                return false;
            }
        }

        /// <summary>
        /// Gets or sets a color to search color.
        /// </summary>
        [Description("Color to search.")]
        public ColorBase Color
        {
            get
            {
                return _color;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException(ExceptionMessages.ColorIsNull);

                _color = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether alpha channel of <c>Color</c> must be taken into account.
        /// </summary>
        [DefaultValue(true)]
        [Description("Indicates whether the alpha channel of Color must be taken into account.")]
        public bool ConsiderAlphaChannel
        {
            get
            {
                return _considerAlphaChannel;
            }
            set
            {
                _considerAlphaChannel = value;
            }
        }

        /// <summary>
        /// Value indicating whether the image has the specified color.
        /// </summary>
        [Browsable(false)]
        public bool Result
        {
            get
            {
                return _result;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets the pixel format of result image.
        /// </summary>
        /// <param name="inputPixelFormat">The input pixel format.</param>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            // The output format equals the input format because the image is never changed; an
            // unsupported input gives Undefined.
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Returns a copy of the <see cref="HasCertainColorCommand"/> instance.
        /// </summary>
        /// <returns>A copy of the <see cref="HasCertainColorCommand"/> instance.</returns>
        public override object Clone()
        {
            HasCertainColorCommand result = new HasCertainColorCommand();
            CopyTo(result);
            return result;
        }

        /// <summary>
        /// Copies all properties of the current <see cref="HasCertainColorCommand"/> instance
        /// to the specified <see cref="ProcessingCommandBase"/> instance.
        /// </summary>
        /// <param name="command">The command where the properties must be copied.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);

            // The cast throws InvalidCastException when the target is not a
            // HasCertainColorCommand.
            HasCertainColorCommand newCommand = (HasCertainColorCommand)command;
            // The colour reference is shared with the copy, not duplicated.
            newCommand.Color = Color;
            newCommand.ConsiderAlphaChannel = ConsiderAlphaChannel;
        }

        /// <summary>
        /// Performs the processing of the source <see cref="VintasoftImage"/> class instance.
        /// </summary>
        /// <param name="image">The source <see cref="VintasoftImage"/> class instance.</param>
        /// <returns>
        /// Always <b>false</b>, the image is not modified.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            int width = image.Width;
            int height = image.Height;
            _width = width;

            PixelManipulator pixelManipulator = image.GetPixelManipulator();
            // The whole image is locked for reading; the finally block below must unlock it and
            // close the manipulator even when a colour conversion throws.
            pixelManipulator.LockPixels(new Rectangle(0, 0, width, height), BitmapLockMode.Read);

            bool found;
            bool failed;
            bool result;
            byte indexedColor;
            int grayscaleColor;
            Rgb24Color color;
            try
            {
                // Starts as failed so that only a branch that finishes its scan, or decides the
                // answer without one, lets the result be stored.
                failed = true;
                result = false;

                // get part value according to pixel format of processing image
                switch (image.PixelFormat)
                {
                    // the BLACKWHITE or INDEXED1 format
                    case PixelFormat.BlackWhite:
                    case PixelFormat.Indexed1:
                        // For indexed formats a colour that is missing from the palette cannot
                        // appear in any pixel, so the answer is "not found" without scanning.
                        found = ColorToIndexedColor(Color, image.Palette, out indexedColor,
                            ExceptionMessages.CannotFindRequiredColorInPixelFormat);
                        if (found)
                            failed = !Indexed1x1x2x4Indexed8BWIndexed8Check(pixelManipulator, height, indexedColor, out result);
                        else
                        {
                            // A colour absent from the palette is a valid negative answer, not a
                            // failure, so the result is still stored.
                            failed = false;
                            result = false;
                        }
                        break;

                    // the INDEXED4 format
                    case PixelFormat.Indexed4:
                        found = ColorToIndexedColor(Color, image.Palette, out indexedColor,
                            ExceptionMessages.CannotFindRequiredColorInPixelFormat);
                        if (found)
                            failed = !Indexed4Check(pixelManipulator, height, indexedColor, out result);
                        else
                        {
                            failed = false;
                            result = false;
                        }
                        break;

                    // the BGR24 format
                    case PixelFormat.Bgr24:
                        // For RGB formats a colour that cannot be converted is an error and
                        // throws, unlike the indexed case where a missing colour just gives false.
                        found = ColorToRgb24Color(Color, out color);
                        if (!found)
                            throw new InvalidOperationException(string.Format(_ImageColorCannotBeConverted, Color.GetType().Name, nameof(Rgb24Color)));

                        // The last argument is the pixel stride in bytes: 3 for Bgr24 and 4 for
                        // Bgr32, where the fourth byte is skipped.
                        failed = !Bgr24Bgr32Check(pixelManipulator, height, color, out result, 3);
                        break;

                    // the BGR32 format
                    case PixelFormat.Bgr32:
                        found = ColorToRgb24Color(Color, out color);
                        if (!found)
                            throw new InvalidOperationException(string.Format(_ImageColorCannotBeConverted, Color.GetType().Name, nameof(Rgb24Color)));

                        failed = !Bgr24Bgr32Check(pixelManipulator, height, color, out result, 4);
                        break;

                    // the BGR48 format
                    case PixelFormat.Bgr48:
                        found = ColorToRgb48Color(Color, out Rgb48Color color48);
                        if (!found)
                            throw new InvalidOperationException(string.Format(_ImageColorCannotBeConverted, Color.GetType().Name, nameof(Rgb48Color)));

                        failed = !Bgr48Check(pixelManipulator, height, color48, out result);
                        break;

                    // the BGRA32 format
                    case PixelFormat.Bgra32:
                        found = ColorToArgb32Color(Color, out Argb32Color color32);
                        if (!found)
                            throw new InvalidOperationException(string.Format(_ImageColorCannotBeConverted, Color.GetType().Name, nameof(Argb32Color)));

                        failed = !Bgra32Check(pixelManipulator, height, color32, out result);
                        break;

                    // the BGRA64 format
                    case PixelFormat.Bgra64:
                        found = ColorToArgb64Color(Color, out Argb64Color color64);
                        if (!found)
                            throw new InvalidOperationException(string.Format(_ImageColorCannotBeConverted, Color.GetType().Name, nameof(Argb64Color)));

                        failed = !Bgra64Check(pixelManipulator, height, color64, out result);
                        break;

                    // the INDEXED8 or GRAY8 format
                    case PixelFormat.Indexed8:
                    case PixelFormat.Gray8:
                        // The Gray8 palette lookup reports a format-specific message if the colour
                        // type cannot be matched at all.
                        found = ColorToIndexedColor(Color, image.Palette, out indexedColor,
                            image.PixelFormat == PixelFormat.Gray8
                                ? ExceptionMessages.CannotFindRequiredColorInGray8PixelFormat
                                : ExceptionMessages.CannotFindRequiredColorInPixelFormat);
                        if (found)
                            failed = !Gray8Check(pixelManipulator, height, indexedColor, out result);
                        else
                        {
                            failed = false;
                            result = false;
                        }
                        break;

                    // the GRAY16 format
                    case PixelFormat.Gray16:
                        // The out parameter assigns this variable anyway, so this initial value is
                        // always overwritten.
                        grayscaleColor = 0;
                        found = ColorToGrayscaleColor(Color, out grayscaleColor);
                        if (!found)
                            throw new InvalidOperationException(string.Format(_ImageColorCannotBeConverted, Color.GetType().Name, ExceptionMessages.CannotFindRequiredColorInGray8PixelFormat));

                        failed = !Gray16Check(pixelManipulator, height, grayscaleColor, out result);
                        break;

                    // unsupported pixel format
                    default:
                        throw new NotImplementedException();
                }

                // The result and the Results entry are only recorded when the scan completed, so a
                // failed check leaves the previous Result in place.
                if (!failed)
                {
                    _result = result;
                    if (Results != null)
                        Results.Add(new HasCertainColorCommandResult(Color, result));
                }

                // Always false because the image is never modified; callers read the answer from
                // Result instead.
                return false;
            }
            finally
            {
                pixelManipulator.UnlockPixels();
                image.ClosePixelManipulator(false);
            }
        }

        /// <summary>
        /// Verifies that specified RGB image has a color.
        /// </summary>
        /// <param name="pixelManipulator">The pixel manipulator with RGB image.</param>
        /// <param name="height">The number of rows in the image.</param>
        /// <param name="color">A RGB color.</param>
        /// <param name="hasColor">
        /// <b>True</b> if RGB image has specified color; otherwise <b>false</b>
        /// </param>
        /// <param name="nextPixelOffsetInBytes">Number of bytes in one pixel.</param>
        /// <returns>
        /// <b>True</b> if image was processed successfully; otherwise <b>false</b>.
        /// </returns>
        private bool Bgr24Bgr32Check(PixelManipulator pixelManipulator, int height, Rgb24Color color, out bool hasColor, int nextPixelOffsetInBytes)
        {
            // Pixels are stored in B, G, R byte order, so blue is compared at offset 0 and red at
            // offset 2.
            byte red = color.Red;
            byte green = color.Green;
            byte blue = color.Blue;
            int rowWidthInBytes = pixelManipulator.RowWidthInBytes;
            byte[] rowBytes = new byte[rowWidthInBytes];

            for (int y = 0; y < height; y++)
            {
                pixelManipulator.ReadRowDataUnsafe(y, rowBytes, 0, rowWidthInBytes);
                // The stride depends on the row width being a whole number of pixels. For example,
                // with a stride of 3 and a row width of 12 bytes, the loop checks offsets 0, 3, 6
                // and 9.
                for (int x = 0; x < rowWidthInBytes; x += nextPixelOffsetInBytes)
                {
                    if (rowBytes[x] == blue &&
                        rowBytes[x + 1] == green &&
                        rowBytes[x + 2] == red)
                    {
                        hasColor = true;
                        return true;
                    }
                }
            }

            hasColor = false;
            return true;
        }

        /// <summary>
        /// Verifies that specified RGB48 image has a color.
        /// </summary>
        /// <param name="pixelManipulator">The pixel manipulator with RGB48 image.</param>
        /// <param name="height">The number of rows in the image.</param>
        /// <param name="color">A RGB48 color.</param>
        /// <param name="hasColor">
        /// <b>True</b> if RGB48 image has specified color; otherwise <b>false</b>
        /// </param>
        /// <returns>
        /// <b>True</b> if image was processed successfully; otherwise <b>false</b>.
        /// </returns>
        private bool Bgr48Check(PixelManipulator pixelManipulator, int height, Rgb48Color color, out bool hasColor)
        {
            int red = color.Red;
            int green = color.Green;
            int blue = color.Blue;
            int rowWidthInBytes = pixelManipulator.RowWidthInBytes;
            byte[] rowBytes = new byte[rowWidthInBytes];

            for (int y = 0; y < height; y++)
            {
                pixelManipulator.ReadRowDataUnsafe(y, rowBytes, 0, rowWidthInBytes);
                // Each channel is a 16-bit little-endian value. For example, the bytes 0x34, 0x12
                // give 0x1234 (4660), which is compared with the colour's channel.
                for (int x = 0; x < rowWidthInBytes; x += 6)
                {
                    if ((rowBytes[x] | rowBytes[x + 1] << 8) == blue &&
                        (rowBytes[x + 2] | rowBytes[x + 3] << 8) == green &&
                        (rowBytes[x + 4] | rowBytes[x + 5] << 8) == red)
                    {
                        hasColor = true;
                        return true;
                    }
                }
            }

            hasColor = false;
            return true;
        }

        /// <summary>
        /// Verifies that specified RGBA image has a color.
        /// </summary>
        /// <param name="pixelManipulator">The pixel manipulator with RGBA image.</param>
        /// <param name="height">The number of rows in the image.</param>
        /// <param name="color">A RGBA color.</param>
        /// <param name="hasColor">
        /// <b>True</b> if RGBA image has specified color; otherwise <b>false</b>
        /// </param>
        /// <returns>
        /// <b>True</b> if image was processed successfully; otherwise <b>false</b>.
        /// </returns>
        private bool Bgra32Check(PixelManipulator pixelManipulator, int height, Argb32Color color, out bool hasColor)
        {
            byte red = color.Red;
            byte green = color.Green;
            byte blue = color.Blue;
            byte alpha = color.Alpha;
            int rowWidthInBytes = pixelManipulator.RowWidthInBytes;
            byte[] rowBytes = new byte[rowWidthInBytes];

            // if alpha channel must be considered
            if (_considerAlphaChannel)
            {
                for (int y = 0; y < height; y++)
                {
                    pixelManipulator.ReadRowDataUnsafe(y, rowBytes, 0, rowWidthInBytes);
                    for (int x = 0; x < rowWidthInBytes; x += 4)
                    {
                        if (rowBytes[x] == blue &&
                            rowBytes[x + 1] == green &&
                            rowBytes[x + 2] == red &&
                            rowBytes[x + 3] == alpha)
                        {
                            hasColor = true;
                            return true;
                        }
                    }
                }
            }
            else
            {
                for (int y = 0; y < height; y++)
                {
                    pixelManipulator.ReadRowDataUnsafe(y, rowBytes, 0, rowWidthInBytes);
                    for (int x = 0; x < rowWidthInBytes; x += 4)
                    {
                        if (rowBytes[x] == blue &&
                            rowBytes[x + 1] == green &&
                            rowBytes[x + 2] == red)
                        {
                            hasColor = true;
                            return true;
                        }
                    }
                }
            }
            hasColor = false;
            return true;
        }

        /// <summary>
        /// Verifies that specified RGBA64 image has a color.
        /// </summary>
        /// <param name="pixelManipulator">The pixel manipulator with RGBA64 image.</param>
        /// <param name="height">The number of rows in the image.</param>
        /// <param name="color">A RGBA64 color.</param>
        /// <param name="hasColor">
        /// <b>True</b> if RGBA64 image has specified color; otherwise <b>false</b>
        /// </param>
        /// <returns>
        /// <b>True</b> if image was processed successfully; otherwise <b>false</b>.
        /// </returns>
        private bool Bgra64Check(PixelManipulator pixelManipulator, int height, Argb64Color color, out bool hasColor)
        {
            int red = color.Red;
            int green = color.Green;
            int blue = color.Blue;
            int alpha = color.Alpha;
            int rowWidthInBytes = pixelManipulator.RowWidthInBytes;
            byte[] rowBytes = new byte[rowWidthInBytes];

            // if alpha channel must be considered
            if (_considerAlphaChannel)
            {
                for (int y = 0; y < height; y++)
                {
                    pixelManipulator.ReadRowDataUnsafe(y, rowBytes, 0, rowWidthInBytes);
                    for (int x = 0; x < rowWidthInBytes; x += 8)
                    {
                        if ((rowBytes[x] | rowBytes[x + 1] << 8) == blue &&
                            (rowBytes[x + 2] | rowBytes[x + 3] << 8) == green &&
                            (rowBytes[x + 4] | rowBytes[x + 5] << 8) == red &&
                            (rowBytes[x + 6] | rowBytes[x + 7] << 8) == alpha)
                        {
                            hasColor = true;
                            return true;
                        }
                    }
                }
            }
            else
            {
                for (int y = 0; y < height; y++)
                {
                    pixelManipulator.ReadRowDataUnsafe(y, rowBytes, 0, rowWidthInBytes);
                    for (int x = 0; x < rowWidthInBytes; x += 8)
                    {
                        if ((rowBytes[x] | rowBytes[x + 1] << 8) == blue &&
                            (rowBytes[x + 2] | rowBytes[x + 3] << 8) == green &&
                            (rowBytes[x + 4] | rowBytes[x + 5] << 8) == red)
                        {
                            hasColor = true;
                            return true;
                        }
                    }
                }
            }
            hasColor = false;
            return true;
        }

        /// <summary>
        /// Verifies that specified grayscale 16 images has a color.
        /// </summary>
        /// <param name="pixelManipulator">The pixel manipulator with grayscale 16 image.</param>
        /// <param name="height">The number of rows in the image.</param>
        /// <param name="color">A grayscale color.</param>
        /// <param name="hasColor">
        /// <b>True</b> if grayscale 16 image has specified color; otherwise <b>false</b>
        /// </param>
        /// <returns>
        /// <b>True</b> if image was processed successfully; otherwise <b>false</b>.
        /// </returns>
        private bool Gray16Check(PixelManipulator pixelManipulator, int height, int color, out bool hasColor)
        {
            int rowWidthInBytes = pixelManipulator.RowWidthInBytes;
            byte[] rowBytes = new byte[rowWidthInBytes];

            for (int y = 0; y < height; y++)
            {
                pixelManipulator.ReadRowDataUnsafe(y, rowBytes, 0, rowWidthInBytes);
                for (int x = 0; x < rowWidthInBytes; x += 2)
                {
                    // A 16-bit little-endian sample; for example, bytes 0xFF, 0x00 give 255.
                    if ((rowBytes[x] | rowBytes[x + 1] << 8) == color)
                    {
                        hasColor = true;
                        return true;
                    }
                }
            }

            hasColor = false;
            return true;
        }

        /// <summary>
        /// Verifies that specified 1-bit per pixel image has a color.
        /// </summary>
        /// <param name="pixelManipulator">The pixel manipulator with 1-bit per pixel image.</param>
        /// <param name="height">The number of rows in the image.</param>
        /// <param name="color">An indexed color.</param>
        /// <param name="hasColor">
        /// <b>True</b> if 1-bit per pixel image has specified color; otherwise <b>false</b>
        /// </param>
        /// <returns>
        /// <b>True</b> if image was processed successfully; otherwise <b>false</b>.
        /// </returns>
        private bool Indexed1x1x2x4Indexed8BWIndexed8Check(PixelManipulator pixelManipulator, int height, byte color,
            out bool hasColor)
        {
            int rowWidthInBytes = pixelManipulator.RowWidthInBytes;
            byte[] rowBytes = new byte[rowWidthInBytes];

            // Bits are read from the most significant bit first: bit 7 is the leftmost pixel in
            // the byte.
            byte bitShift = 7;
            // With one bit per pixel, pixelValue is only ever 0 or 1, so only palette index 0 or 1
            // can match.
            int pixelValue = 0;
            for (int y = 0; y < height; y++)
            {
                pixelManipulator.ReadRowDataUnsafe(y, rowBytes, 0, rowWidthInBytes);
                int x = 0;
                int pixelIndex = 0;
                bitShift = 7;
                // Only the bits of real pixels are scanned; padding bits past the last pixel are
                // skipped.
                while (x < rowWidthInBytes && pixelIndex++ < _width)
                {
                    pixelValue = (rowBytes[x] & (1 << bitShift)) >> bitShift;
                    // The byte index advances only after bit 0 has been read, so each byte yields
                    // eight pixels.
                    if (bitShift == 0)
                    {
                        bitShift = 7;
                        x++;
                    }
                    else
                        bitShift--;

                    if (pixelValue == color)
                    {
                        hasColor = true;
                        return true;
                    }
                }
            }

            hasColor = false;
            return true;
        }

        /// <summary>
        /// Verifies that specified 4-bits per pixel image has a color.
        /// </summary>
        /// <param name="pixelManipulator">The pixel manipulator with 4-bits per pixel image.</param>
        /// <param name="height">The number of rows in the image.</param>
        /// <param name="color">An indexed color.</param>
        /// <param name="hasColor">
        /// <b>True</b> if 4-bits per pixel image has specified color; otherwise <b>false</b>
        /// </param>
        /// <returns>
        /// <b>True</b> if image was processed successfully; otherwise <b>false</b>.
        /// </returns>
        private bool Indexed4Check(PixelManipulator pixelManipulator, int height, byte color, out bool hasColor)
        {
            int rowWidthInBytes = pixelManipulator.RowWidthInBytes;
            byte[] rowBytes = new byte[rowWidthInBytes];

            // The high nibble is the first pixel in each byte. For example, 0xA3 yields pixel 10
            // and then pixel 3.
            bool firstHalf = true;
            int pixelValue = 0;
            for (int y = 0; y < height; y++)
            {
                pixelManipulator.ReadRowDataUnsafe(y, rowBytes, 0, rowWidthInBytes);
                int x = 0;
                int pixelIndex = 0;
                firstHalf = true;
                while (x < rowWidthInBytes && pixelIndex++ < _width)
                {
                    if (firstHalf)
                        pixelValue = (rowBytes[x] & 0xF0) >> 4;
                    else
                    {
                        pixelValue = (rowBytes[x] & 0x0F);
                        // The index advances only after the low nibble has been read. Padding
                        // nibbles at the end of the row are skipped.
                        x++;
                    }
                    firstHalf = !firstHalf;

                    if (pixelValue == color)
                    {
                        hasColor = true;
                        return true;
                    }
                }
            }

            hasColor = false;
            return true;
        }

        /// <summary>
        /// Verifies that specified 8-bits per pixel image has a color.
        /// </summary>
        /// <param name="pixelManipulator">The pixel manipulator with 8-bits per pixel image.</param>
        /// <param name="height">The number of rows in the image.</param>
        /// <param name="color">An indexed color.</param>
        /// <param name="hasColor">
        /// <b>True</b> if 8-bits per pixel image has specified color; otherwise <b>false</b>
        /// </param>
        /// <returns>
        /// <b>True</b> if image was processed successfully; otherwise <b>false</b>.
        /// </returns>
        private bool Gray8Check(PixelManipulator pixelManipulator, int height, byte color, out bool hasColor)
        {
            int rowWidthInBytes = pixelManipulator.RowWidthInBytes;
            byte[] rowBytes = new byte[rowWidthInBytes];

            for (int y = 0; y < height; y++)
            {
                pixelManipulator.ReadRowDataUnsafe(y, rowBytes, 0, rowWidthInBytes);
                for (int x = 0; x < rowWidthInBytes; x++)
                {
                    // One byte per pixel, compared directly with the palette index or the gray
                    // level.
                    if (rowBytes[x] == color)
                    {
                        hasColor = true;
                        return true;
                    }
                }
            }

            hasColor = false;
            return true;
        }

        /// <summary>
        /// Converts the specified color to RGB color.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="compatibleColor">The compatible RGB color.</param>
        /// <returns>
        /// <b>True</b> if specified color was converted to RGB color; otherwise <b>false</b>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="color"/> is <b>null</b>.</exception>
        private bool ColorToRgb24Color(ColorBase color, out Rgb24Color compatibleColor)
        {
            if (color == null)
                throw new ArgumentNullException(ExceptionMessages.ColorIsNull);

            compatibleColor = null;
            if (color is Argb32Color)
            {
                Argb32Color c = color as Argb32Color;
                // A colour that is not fully opaque cannot occur in an opaque RGB image, so it is
                // not converted and the caller throws.
                if (c.Alpha == 255)
                    compatibleColor = new Rgb24Color(c.Red, c.Green, c.Blue);
            }
            else if (color is Rgb24Color)
                compatibleColor = color as Rgb24Color;
            else if (color is IndexedColor)
            {
                IndexedColor c = color as IndexedColor;
                // An indexed colour with no palette has no RGB value, so the conversion fails.
                if (c.Palette != null)
                {
                    Argb32Color color32 = c.ToArgb32Color();
                    compatibleColor = new Rgb24Color(color32.Red, color32.Green, color32.Blue);
                }
            }

            return (compatibleColor != null);
        }

        /// <summary>
        /// Converts the specified color to RGB48 color.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="compatibleColor">The compatible RGB48 color.</param>
        /// <returns>
        /// <b>True</b> if specified color was converted to RGB48 color; otherwise <b>false</b>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="color"/> is <b>null</b>.</exception>
        private bool ColorToRgb48Color(ColorBase color, out Rgb48Color compatibleColor)
        {
            if (color == null)
                throw new ArgumentNullException(ExceptionMessages.ColorIsNull);

            compatibleColor = null;
            if (color is Argb64Color)
            {
                Argb64Color c = color as Argb64Color;
                // Only a fully opaque 16-bit colour (alpha 65535) maps to Rgb48.
                if (c.Alpha == 65535)
                    compatibleColor = new Rgb48Color(c.Red, c.Green, c.Blue);
            }
            else if (color is Rgb48Color)
                compatibleColor = color as Rgb48Color;
            else if (color is Gray16Color)
            {
                Gray16Color c = color as Gray16Color;
                // A gray level becomes an RGB48 colour with equal channels.
                compatibleColor = new Rgb48Color(c.Luminance, c.Luminance, c.Luminance);
            }

            return (compatibleColor != null);
        }

        /// <summary>
        /// Converts the specified color to RGBA color.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="compatibleColor">The compatible RGBA color.</param>
        /// <returns>
        /// <b>True</b> if specified color was converted to RGBA color; otherwise <b>false</b>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="color"/> is <b>null</b>.</exception>
        private bool ColorToArgb32Color(ColorBase color, out Argb32Color compatibleColor)
        {
            if (color == null)
                throw new ArgumentNullException(ExceptionMessages.ColorIsNull);

            compatibleColor = null;
            if (color is Argb32Color)
                compatibleColor = color as Argb32Color;
            else if (color is Rgb24Color)
            {
                Rgb24Color c = color as Rgb24Color;
                // An RGB colour becomes fully opaque ARGB, so with alpha considered it only
                // matches opaque pixels.
                compatibleColor = c.ToArgb32Color();
            }
            else if (color is IndexedColor)
            {
                IndexedColor c = color as IndexedColor;
                if (c.Palette != null)
                    compatibleColor = c.ToArgb32Color();
            }

            return (compatibleColor != null);
        }

        /// <summary>
        /// Converts the specified color to RGBA64 color.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="compatibleColor">The compatible RGBA64 color.</param>
        /// <returns>
        /// <b>True</b> if specified color was converted to RGBA64 color; otherwise <b>false</b>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="color"/> is <b>null</b>.</exception>
        private bool ColorToArgb64Color(ColorBase color, out Argb64Color compatibleColor)
        {
            if (color == null)
                throw new ArgumentNullException(ExceptionMessages.ColorIsNull);

            compatibleColor = null;
            if (color is Argb64Color)
                compatibleColor = (color as Argb64Color);
            else if (color is Rgb48Color)
            {
                Rgb48Color c = color as Rgb48Color;
                // No alpha is passed here; the constructor decides it.
                compatibleColor = new Argb64Color(c.Red, c.Green, c.Blue);
            }
            else if (color is Gray16Color)
            {
                Gray16Color c = color as Gray16Color;
                compatibleColor = new Argb64Color(c.Luminance, c.Luminance, c.Luminance);
            }

            return (compatibleColor != null);
        }

        /// <summary>
        /// Converts the specified color to grayscale 16 color.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="compatibleColor">The compatible grayscale color.</param>
        /// <returns>
        /// <b>True</b> if specified color was converted to grayscale color; otherwise <b>false</b>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="color"/> is <b>null</b>.</exception>
        private bool ColorToGrayscaleColor(ColorBase color, out int compatibleColor)
        {
            if (color == null)
                throw new ArgumentNullException(ExceptionMessages.ColorIsNull);

            compatibleColor = 0;
            if (color is Gray16Color)
            {
                Gray16Color c = color as Gray16Color;
                compatibleColor = c.Luminance;
                return true;
            }
            if (color is Argb64Color)
            {
                Argb64Color c = color as Argb64Color;
                // Only an opaque colour with equal channels is a pure gray level; anything else
                // cannot occur in a Gray16 image.
                if (c.Alpha != UInt16.MaxValue)
                    return false;

                if (c.Red != c.Green || c.Red != c.Blue)
                    return false;

                compatibleColor = c.Red;
                return true;
            }

            if (color is Rgb48Color)
            {
                Rgb48Color c = color as Rgb48Color;
                if (c.Red != c.Green || c.Red != c.Blue)
                    return false;

                compatibleColor = c.Red;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts the specified color to indexed color.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="palette">The palette.</param>
        /// <param name="compatibleColor">The compatible indexed color.</param>
        /// <param name="pixelFormatName">The name of pixel format.</param>
        /// <returns>
        /// <b>True</b> if specified color was converted to indexed color; otherwise <b>false</b>.
        /// </returns>
        /// <exception cref="ArgumentNullException">One of specified arguments is <b>null</b>.</exception>
        private bool ColorToIndexedColor(ColorBase color, Palette palette, out byte compatibleColor, string pixelFormatName)
        {
            if (color == null)
                throw new ArgumentNullException(ExceptionMessages.ColorIsNull);

            compatibleColor = 0;
            // if color is indexed color
            if (color is IndexedColor)
            {
                IndexedColor c = color as IndexedColor;
                if (c.Palette != null)
                {
                    // A palette-bound indexed colour is matched by its full ARGB value against the
                    // image palette, so the image's own index is found even when the two palettes
                    // differ.
                    int argb32Color = c.Palette.GetColor(c.Index);
                    int[] palette32Color = palette.GetAsArray();
                    for (int i = 0; i < palette32Color.Length; i++)
                    {
                        if (palette32Color[i] == argb32Color)
                        {
                            compatibleColor = (byte)i;
                            return true;
                        }
                    }

                    // Not found in the image palette is a normal "absent" answer, not an error.
                    return false;
                }
                else
                {
                    // With no palette, the index is taken as already referring to the image
                    // palette.
                    compatibleColor = c.Index;
                    return true;
                }
            }

            // A value of -1 marks that no RGB conversion happened; a packed 24-bit value is never
            // negative.
            int rgbColor = -1;

            // if color is RGB 32-bits color
            if (color is Argb32Color)
            {
                Argb32Color c = color as Argb32Color;
                if (c.Alpha != 255)
                    return false;

                // Packs the colour as 0xRRGGBB. For example, (255, 128, 0) gives 0xFF8000.
                rgbColor = (c.Red << 16) + (c.Green << 8) + c.Blue;
            }
            else if (color is Rgb24Color)
            {
                Rgb24Color c = color as Rgb24Color;
                rgbColor = (c.Red << 16) + (c.Green << 8) + c.Blue;
            }

            // if converting to RGB is performed
            if (rgbColor != -1)
            {
                int[] palette32Color = palette.GetAsArray();
                for (int i = 0; i < palette32Color.Length; i++)
                {
                    // Alpha is masked off the palette entries, so a semi-transparent palette entry
                    // matches on RGB alone. The first matching index wins.
                    if ((palette32Color[i] & 0xFFFFFF) == rgbColor)
                    {
                        compatibleColor = (byte)i;
                        return true;
                    }
                }

                return false;
            }

            // Any colour type other than indexed, ARGB32 or RGB24 cannot be mapped to a palette
            // and throws.
            throw new InvalidOperationException(string.Format(_ImageColorCannotBeConverted, Color.GetType().Name, pixelFormatName));
        }

        #endregion
    }
}
