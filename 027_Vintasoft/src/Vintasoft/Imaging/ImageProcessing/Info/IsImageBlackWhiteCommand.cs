using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Checks whether image contains only black and white colors.
    /// </summary>
    public class IsImageBlackWhiteCommand : ProcessingCommandBase
    {

        #region Fields

        private static ReadOnlyCollection<PixelFormat> _supportedPixelFormats;
        float _maxInaccuracy;
        IsImageBlackWhiteCommandResult _result = new IsImageBlackWhiteCommandResult();

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IsImageBlackWhiteCommand"/> class.
        /// </summary>
        public IsImageBlackWhiteCommand()
        {
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets the name of the processing command.
        /// </summary>
        /// <value>
        /// Name of the processing command.
        /// </value>
        public override string Name
        {
            get
            {
                return CultureHelper.StringTable.IsBlackWhiteCommand_Name();
            }
        }

        /// <summary>
        /// Gets the pixel formats, supported by the command.
        /// </summary>
        /// <value>
        /// Pixel formats, supported by the command.
        /// </value>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                // Built once on first access and shared by all instances through the static field.
                if (_supportedPixelFormats == null)
                {
                    List<PixelFormat> list = new List<PixelFormat>();
                    list.Add(PixelFormat.Gray8);
                    list.Add(PixelFormat.Indexed8);
                    list.Add(PixelFormat.Bgr24);

                    _supportedPixelFormats = list.AsReadOnly();
                }
                return _supportedPixelFormats;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether this <see cref="ProcessingCommandBase"/> can change an image.
        /// </summary>
        /// <value>
        /// <b>True</b> if this <see cref="ProcessingCommandBase"/> can change an image;
        /// otherwise, <b>false</b>.
        /// </value>
        public override bool CanModifyImage
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets the maximum permissible inaccuracy
        /// for comparing color with the black or white color.
        /// </summary>
        /// <value>
        /// The maximum permissible inaccuracy for comparing color with the black or white color.
        /// Valid values are from 0 to 442. The default value is 0.
        /// </value>
        [DefaultValue((float)0)]
        [Description("The maximum permissible inaccuracy, as distance in RGB color space, when comparing two colors.\r\nValid values are from 0 to 442.")]
        public float MaxInaccuracy
        {
            get
            {
                return _maxInaccuracy;
            }
            set
            {
                // Clamps the value to 0..442. 442 is just above sqrt(3*255^2) ≈ 441.7, the largest
                // RGB distance, so its square still fits easily in an int.
                _maxInaccuracy = Math.Max(0, Math.Min(442f, value));
            }
        }

        /// <summary>
        /// Gets the processing result of the image.
        /// </summary>
        /// <value>
        /// Result of command processing.
        /// </value>
        [Browsable(false)]
        public IsImageBlackWhiteCommandResult Result
        {
            get
            {
                return _result;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns the pixel format of the processed image.
        /// </summary>
        /// <param name="inputPixelFormat">The pixel format of the input image.</param>
        /// <returns>
        /// The pixel format of the processed image.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;
            else
                return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a copy of this processing command.
        /// </summary>
        /// <returns>
        /// Copy of this processing command.
        /// </returns>
        public override object Clone()
        {
            IsImageBlackWhiteCommand command = new IsImageBlackWhiteCommand();
            CopyTo(command);
            return command;
        }

        /// <summary>
        /// Copies the parameters to the specified processing command.
        /// </summary>
        /// <param name="command">A processing command to which to copy the parameters of this command.</param>
        public override void CopyTo(ProcessingCommandBase command)
        {
            base.CopyTo(command);
            // Throws InvalidCastException unless the target is an IsImageBlackWhiteCommand. The
            // setter below clamps the copied value again.
            IsImageBlackWhiteCommand cmd = (IsImageBlackWhiteCommand)command;
            // Result is not copied, so a clone starts with its own empty result.
            cmd.MaxInaccuracy = MaxInaccuracy;
        }

        /// <summary>
        /// Processes the image.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>
        /// <b>true</b> if image is modified;
        /// <b>false</b> if image is not modified.
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            int imageWidth = image.Width;
            int imageHeight = image.Height;
            float maxInaccuracy = MaxInaccuracy;
            // Compared against squared integer distances, so no square root is taken per pixel.
            // Truncation does not change the outcome: for 10.5 the square 110.25 becomes 110, and
            // an integer distance squared is at most 110.25 exactly when it is at most 110.
            int maxInaccuracySqr = (int)(maxInaccuracy * maxInaccuracy);
            
            // is image Black and White
            bool result;

            // marks palette colors that are neither black nor white
            bool[] paletteContainsOnlyBlackOrWhite = null;
            int paletteColorCount = image.Palette.ColorCount;
            int countOfMatchedPaletteColors = 0;
            if (paletteColorCount > 0)
            {
                paletteContainsOnlyBlackOrWhite = new bool[paletteColorCount];
                int[] paletteColors = image.Palette.GetAsArray();

                // for each palette color
                for (int i = 0; i < paletteColorCount; i++)
                {
                    int color = paletteColors[i];
                    // Bits 16..23 are taken as blue and bits 0..7 as red. The palette test depends
                    // on this channel order.
                    int b = (color >> 16) & 255;
                    int g = (color >> 8) & 255;
                    int r = color & 255;

                    // Set only when the color is beyond the tolerance from both black and white.
                    // The array entry then marks a color that fails, and the count below covers
                    // colors that pass.
                    bool isBlackOrWhite = false;

                    int distanceSqrt = r * r + g * g + b * b;
                    // if distance to black color is larger than max inaccuracy
                    if (distanceSqrt > maxInaccuracySqr)
                    {
                        // invert the color
                        r = 255 - r;
                        g = 255 - g;
                        b = 255 - b;
                        distanceSqrt = r * r + g * g + b * b;

                        // if distance to white color is larger than max inaccuracy
                        if (distanceSqrt > maxInaccuracySqr)
                        {
                            isBlackOrWhite = true;
                        }
                    }

                    // if color is neither black nor white
                    if (isBlackOrWhite)
                    {
                        paletteContainsOnlyBlackOrWhite[i] = true;
                    }
                    else
                    {
                        // count black or white palette color
                        countOfMatchedPaletteColors++;
                    }
                }
            }
            // if palette does not contain black or white colors
            if (paletteColorCount > 0 && countOfMatchedPaletteColors == 0)
            {
                result = false;
            }
            // if palette contains black and white colors only
            else if (paletteColorCount > 0 && countOfMatchedPaletteColors == paletteColorCount)
            {
                result = true;
            }
            else
            {
                // The Gray8 test receives the unsquared tolerance and the other formats receive
                // the squared one, matching the fixed thresholds in the two overloads.
                bool quickTestDone = false;
                switch(image.PixelFormat)
                {
                    case PixelFormat.Gray8:
                        quickTestDone = IsAdaptiveQuickTestApplied(maxInaccuracy);
                        break;

                    case PixelFormat.Indexed8:
                    case PixelFormat.Bgr24:
                        quickTestDone = IsAdaptiveQuickTestApplied(maxInaccuracySqr);
                        break;
                }

                // When the tolerance reaches the threshold, the result is true without reading
                // pixels.
                if (quickTestDone)
                {
                    result = true;
                }
                else
                {
                    PixelManipulator pm = image.OpenPixelManipulator();
                    // Read-only lock over the whole image. The finally block always unlocks and
                    // closes, even if a scan throws.
                    pm.LockPixels(new Rectangle(0, 0, imageWidth, imageHeight), BitmapLockMode.Read);
                    try
                    {
                        switch (image.PixelFormat)
                        {
                            case PixelFormat.Indexed8:
                                IsAdaptiveQuickTestApplied(pm, imageWidth, imageHeight, paletteContainsOnlyBlackOrWhite, out result);
                                break;

                            case PixelFormat.Gray8:
                                IsAdaptiveQuickTestApplied(pm, imageWidth, imageHeight, maxInaccuracy, out result);
                                break;

                            case PixelFormat.Bgr24:
                                IsAdaptiveQuickTestApplied(pm, imageWidth, imageHeight, maxInaccuracySqr, out result);
                                break;

                            default:
                                result = false;
                                break;
                        }
                    }
                    finally
                    {
                        pm.UnlockPixels();
                        // Unlocking must come before closing. Passing false leaves the image
                        // unchanged.
                        image.ClosePixelManipulator(false);
                    }
                }
            }
            // Replaced on every run, so Result only reflects the last processed image.
            _result = new IsImageBlackWhiteCommandResult(result);

            if (Results != null)
                Results.Add(_result);

            // The command only inspects pixels, which is consistent with CanModifyImage returning
            // false.
            return false;
        }

        /// <summary>
        /// Checks whether grayscale image has black or white colors.
        /// </summary>
        /// <param name="pm">An instance of the <see cref="PixelManipulator"/> class.</param>
        /// <param name="width">The image width.</param>
        /// <param name="height">The image height.</param>
        /// <param name="maxInaccuracy">The maximum permissible inaccuracy for comparing color with the black or white color.</param>
        /// <param name="result"><b>True</b> if image is black and white; otherwise, <b>false</b>.</param>
        /// <returns>
        /// Test is applied; if not applied, <b>false</b>.
        /// </returns>
        bool IsAdaptiveQuickTestApplied(PixelManipulator pm, int width, int height, float maxInaccuracy, out bool result)
        {
            // A gray pixel of value v has RGB distance v*sqrt(3) from black and (255-v)*sqrt(3)
            // from white. With a tolerance of 50, minValue = 28 and maxValue = 227. Values 0..28
            // and 227..255 pass and 29..226 fail.
            int minValue = (int)(maxInaccuracy / Math.Sqrt(3));
            int maxValue = 255 - minValue;

            int stride = pm.RowWidthInBytes;
            // The buffer holds a full stride, but only the first width bytes are checked, so row
            // padding is never tested.
            byte[] row = new byte[stride];
            // The scan stops at the first failing pixel. An image with zero height or width yields
            // true.
            for (int y = 0; y < height; y++)
            {
                pm.ReadRowDataUnsafe(y, row, 0, stride);
                for (int x = 0; x < width; x++)
                {
                    int v = row[x];
                    // Comparisons are strict, so values equal to either bound count as black or
                    // white.
                    if (v > minValue && v < maxValue)
                    {
                        result = false;
                        return true;
                    }
                }
            }
            result = true;
            return true;
        }

        /// <summary>
        /// Checks whether color image has black or white colors.
        /// </summary>
        /// <param name="pm">An instance of the <see cref="PixelManipulator"/> class.</param>
        /// <param name="width">The image width.</param>
        /// <param name="height">The image height.</param>
        /// <param name="maxInaccuracy">The maximum permissible inaccuracy for comparing color with the black or white color.</param>
        /// <param name="result"><b>True</b> if image is black and white; otherwise, <b>false</b>.</param>
        /// <returns>
        /// Test is applied; if not applied, <b>false</b>.
        /// </returns>
        bool IsAdaptiveQuickTestApplied(PixelManipulator pm, int width, int height, int maxInaccuracy, out bool result)
        {
            int stride = pm.RowWidthInBytes;
            byte[] row = new byte[stride];

            // The scan stops at the first failing pixel. If no pixel fails, including when the
            // image is empty, the result is true.
            for(int y = 0; y < height; y++)
            {
                pm.ReadRowDataUnsafe(y, row, 0, stride);
                int x = 0;
                int i = 0;
                while (x < width)
                {
                    int b = row[i];
                    int g = row[i + 1];
                    int r = row[i + 2];
                    int distSqrt = r * r + g * g + b * b;

                    // if color is not black
                    if (distSqrt > maxInaccuracy)
                    {
                        r = 255 - r;
                        g = 255 - g;
                        b = 255 - b;
                        distSqrt = r * r + g * g + b * b;

                        // if color is not white
                        if (distSqrt > maxInaccuracy)
                        {
                            result = false;
                            return true;
                        }
                    }
                    x++;
                    i += 3;
                }
            }
            result = true;
            return true;
        }

        /// <summary>
        /// Checks whether image with palette has black or white colors.
        /// </summary>
        /// <param name="pm">An instance of the <see cref="PixelManipulator"/> class.</param>
        /// <param name="width">The image width.</param>
        /// <param name="height">The image height.</param>
        /// <param name="paletteContainsOnlyBlackOrWhite">Determines that specific index of the image palette has neither black nor white color.</param>
        /// <param name="result"><b>True</b> if image is black and white; otherwise, <b>false</b>.</param>
        /// <returns>
        /// Test is applied; if not applied, <b>false</b>.
        /// </returns>
        bool IsAdaptiveQuickTestApplied(PixelManipulator pm, int width, int height, bool[] paletteContainsOnlyBlackOrWhite, out bool result)
        {
            int stride = pm.RowWidthInBytes;
            byte[] row = new byte[stride];
            // The scan stops at the first pixel whose palette entry was marked as failing during
            // the palette pass.
            for (int y = 0; y < height; y++)
            {
                pm.ReadRowDataUnsafe(y, row, 0, stride);
                for (int x = 0; x < width; x++)
                {
                    // Each byte is a palette index into the flags built in ProcessImageInPlace.
                    int index = row[x];

                    // if color is not black or white
                    if (paletteContainsOnlyBlackOrWhite[index])
                    {
                        result = false;
                        return true;
                    }
                }
            }
            result = true;
            return true;
        }

        /// <summary>
        /// Checks whether color image has black or white colors.
        /// </summary>
        /// <param name="maxInaccuracy">The maximum permissible inaccuracy for comparing color with the black or white color.</param>
        /// <returns>
        /// <b>True</b> if image is black and white; otherwise, <b>false</b>.
        /// </returns>
        bool IsAdaptiveQuickTestApplied(int maxInaccuracy)
        {
            // The argument is the squared tolerance.
            return maxInaccuracy > 81281;
        }

        /// <summary>
        /// Checks whether grayscale image has black or white colors.
        /// </summary>
        /// <param name="maxInaccuracy">The maximum permissible inaccuracy for comparing color with the black or white color.</param>
        /// <returns>
        /// <b>True</b> if image is black and white; otherwise, <b>false</b>.
        /// </returns>
        bool IsAdaptiveQuickTestApplied(float maxInaccuracy)
        {
            // The argument is the unsquared tolerance. This threshold is separate from the one
            // used for color images.
            return maxInaccuracy >= 220f;
        }

        #endregion

    }
}
