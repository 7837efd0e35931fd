using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;

using Vintasoft.Imaging.TypeConverters;
using Vintasoft.Imaging.ImageProcessing.Info;

namespace Vintasoft.Imaging.ImageProcessing.Info
{
    /// <summary>
    /// Gets the background color of the image.
    /// </summary>
    public class GetBackgroundColorCommand : ProcessingCommandBase
    {

        #region Constants

        /// <summary>
        /// Part of pixels which must have the same color for this color to be the background color.
        /// </summary>
        const double THRESHOLD_LEVEL = 0.8;

        #endregion



        #region Fields

        /// <summary>
        /// Set only by ProcessImageInPlace and kept between runs, so the three fields describe the
        /// last processed image and must be read after execution.
        /// </summary>
        bool _isBackgroundColorFound;
        System.Drawing.Color _backgroundColor;
        /// <summary>
        /// For 1-bit and indexed images this is a palette index; for grayscale images it holds the
        /// red component of the found gray color; for RGB images it is left unchanged from the
        /// previous run.
        /// </summary>
        byte _backgroundColorIndex;

        #endregion



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="GetBackgroundColorCommand"/> class.
        /// </summary>
        public GetBackgroundColorCommand()
        {

        }

        #endregion



        #region Properties

        /// <summary>
        /// Returns the string that represents the name of command.
        /// </summary>
        public override string Name
        {
            get
            {
                return Resources.GetString("GetBackgroundColorCommandName");
            }
        }

        /// <summary>
        /// Gets the supported pixel formats.
        /// </summary>
        /// <value>
        /// <see cref="ReadOnlyCollection{T}"/> that represents the supported <see cref="PixelFormat"/> values.
        /// </value>
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                return GetAllFormats();
            }
        }

        /// <summary>
        /// Gets a value indicating the command modifies the image.
        /// </summary>
        /// <value>
        /// <b>True</b> - command modifies the image;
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
        /// Gets a value indicating that the background color of image is found.
        /// </summary>
        /// <value>
        /// <b>True</b> - the background color of image is found;
        /// otherwise, <b>false</b>.
        /// </value>
        [Browsable(false)]
        public bool IsBackgroundColorFound
        {
            get
            {
                return _isBackgroundColorFound;
            }
        }

        /// <summary>
        /// Gets the background color of image.
        /// </summary>
        /// <value>
        /// Background color of image.
        /// </value>
        [Browsable(false)]
        public System.Drawing.Color BackgroundColor
        {
            get
            {
                return _backgroundColor;
            }
        }

        /// <summary>
        /// Gets the index of background color of image.
        /// </summary>
        /// <value>
        /// Index of background color of image.
        /// </value>
        [Browsable(false)]
        public byte BackgroundColorIndex
        {
            get
            {
                return _backgroundColorIndex;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Gets a pixel format of the output image for specified pixel format of the input image.
        /// </summary>
        /// <param name="inputPixelFormat">Pixel format of input image.</param>
        /// <returns>
        /// Pixel format of the output image.
        /// </returns>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
                return inputPixelFormat;

            // if command can not process the image of specified pixel format
            return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a copy of object.
        /// </summary>
        /// <returns>
        /// The copy of this object.
        /// </returns>
        public override object Clone()
        {
            GetBackgroundColorCommand tmp = new GetBackgroundColorCommand();
            CopyTo(tmp);
            return tmp;
        }

        /// <summary>
        /// Returns result of image processing.
        /// </summary>
        /// <param name="image">Image to be processed.</param>
        /// <returns>
        /// <b>True</b> - command complete work successfully;<br />
        /// <b>False</b> - command has not complete work (e.g. canceled, failed).
        /// </returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // Each branch fills the fields its own way; a pixel format that matches no case leaves
            // all three fields as they were after the previous image.
            PixelFormat pixelFormat = image.PixelFormat;
            switch (pixelFormat)
            {
                case PixelFormat.Indexed1:
                case PixelFormat.BlackWhite:
                    // get background color info
                    _backgroundColor = GetBinaryImageBackgroundColor(image, out _backgroundColorIndex);
                    _isBackgroundColorFound = true;
                break;


                case PixelFormat.Indexed4:
                case PixelFormat.Indexed8:
                    // get background color info
                    _isBackgroundColorFound = GetIndexedAndGrayscaleImageBackgroundColor(image, out _backgroundColorIndex);
                    // The palette lookup uses the index even when the search found no light color,
                    // in which case the index stays 0.
                    _backgroundColor = System.Drawing.Color.FromArgb(image.Palette.GetColor(_backgroundColorIndex));
                break;


                case PixelFormat.Gray8:
                case PixelFormat.Gray16:
                    // get background color info
                    _isBackgroundColorFound = GetGrayscaleImageBackgroundColor(image, out _backgroundColor);
                    // Gray colors have equal R, G and B, so the red component stands in as the
                    // gray level, 0 to 255.
                    _backgroundColorIndex = _backgroundColor.R;
                break;


                case PixelFormat.Bgr24:
                case PixelFormat.Bgr32:
                case PixelFormat.Bgra32:
                case PixelFormat.Bgr48:
                case PixelFormat.Bgra64:
                    // get background color info
                    _isBackgroundColorFound = GetRgbImageBackgroundColor(image, out _backgroundColor);
                break;
            }

            // The result record is added only when a results collection is attached; the fields
            // are set either way.
            if (Results != null)
                Results.Add(new GetBackgroundColorCommandResult(
                    _isBackgroundColorFound, _backgroundColor, _backgroundColorIndex));
            // The command never changes pixels, so it reports false even after a successful
            // search; the found color is read from the properties or from Results.
            return false;
        }

        /// <summary>
        /// Obtains the background color of binary image.
        /// </summary>
        /// <param name="image">Image to be processed.</param>
        /// <param name="backgroundColorIndex">Index of background color of image.</param>
        /// <returns>Background color of image.</returns>
        private System.Drawing.Color GetBinaryImageBackgroundColor(VintasoftImage image, out byte backgroundColorIndex)
        {
            int width = image.Width;
            int height = image.Height;

            // create rectangle which covers image
            Rectangle rect = new Rectangle(0, 0, width, height);

            // get pixel manipulator
            PixelManipulator pixelManipulator = image.GetPixelManipulator();
            // lock pixels in the specified area for reading
            pixelManipulator.LockPixels(rect, BitmapLockMode.Read);

            // create bool array
            bool[] imageRow = new bool[(Math.Abs(pixelManipulator.Stride) << 3)];

            int pixelCount = 0;
            for (int y = 0; y < height; y++)
            {
                // read image scanline
                pixelManipulator.ReadBlackWhiteRow(width, y, imageRow);
                for (int x = 0; x < width; x++)
                {
                    // if pixel is set
                    if (imageRow[x])
                        // increase pixel count
                        pixelCount++;
                }
            }

            // unlock pixels
            pixelManipulator.UnlockPixels();

            image.ClosePixelManipulator(false);

            // get total pixel count
            int totalPixelCount = height * width;
            // Set pixels count as white and the rest as black; a 0 by 0 image gives zero for both
            // counts.
            int blackPixelCount = totalPixelCount - pixelCount;
            bool isBackgroundBlack = false;
            // Indexed1 uses a simple majority: with 1000 pixels and 600 set, 400 black is fewer
            // than 600, so index 1 is chosen. The other two branches compare against 80 percent of
            // all pixels instead.
            if (image.PixelFormat == PixelFormat.Indexed1)
                isBackgroundBlack = blackPixelCount < pixelCount;
            else if (image.Palette.IsBlackWhite)
                isBackgroundBlack = blackPixelCount < (totalPixelCount * THRESHOLD_LEVEL);
            else
                isBackgroundBlack = pixelCount >= (totalPixelCount * THRESHOLD_LEVEL);

            // calculate color index of background color
            backgroundColorIndex = isBackgroundBlack ? (byte)0x01 : (byte)0x00;
            // get background color

            return System.Drawing.Color.FromArgb(image.Palette.GetColor(backgroundColorIndex));
        }

        /// <summary>
        /// Obtains the most appropriate background color for an indexed image.
        /// </summary>
        /// <param name="image">Image to be processed.</param>
        /// <param name="backgroundColorIndex">Index of background color of image.</param>
        /// <returns>
        /// Always <b>true</b>.
        /// </returns>
        /// <remarks>
        /// Most appropriate background color – most popular color that is not darker
        /// than the middle of the luminance range of the image.
        /// </remarks>
        private bool GetIndexedAndGrayscaleImageBackgroundColor(VintasoftImage image, out byte backgroundColorIndex)
        {
            int imageWidth = image.Width;
            int imageHeight = image.Height;
            bool isImage4bpp = (image.PixelFormat == PixelFormat.Indexed4);

            int[] palette = image.Palette.GetAsArray();
            byte[] luminance = image.Palette.GetLuminanceBytes();

            int paletteSize = palette.Length;

            // array, that store color counts
            int[] colorCounts = new int[paletteSize];

            Rectangle rect = new Rectangle(0, 0, imageWidth, imageHeight);
            // get pixel manipulator
            PixelManipulator pixelManipulator = image.GetPixelManipulator();
            // lock pixels for read
            pixelManipulator.LockPixels(rect, BitmapLockMode.Read);

            // For 4-bit images the row is read as one byte per pixel, two pixels per stride byte,
            // so the buffer needs twice the stride.
            int stride = isImage4bpp ? Math.Abs(pixelManipulator.Stride) * 2 : Math.Abs(pixelManipulator.Stride);

            // create scan line array
            byte[] scanline = new byte[stride];

            // create minimum brightness
            int minBrightness = 257;

            // create maximum brightness
            int maxBrightness = -1;

            for (int y = 0; y < imageHeight; y++)
            {
                // if image is in 4bit format
                if (isImage4bpp)
                    // read 4bit scanline from image
                    pixelManipulator.ReadIndexed4Row(imageWidth, y, scanline);
                else
                    // read scanline from image
                    pixelManipulator.ReadRowData(y, scanline);
                for (int x = 0; x < imageWidth; x++)
                {
                    // get color index
                    int colorIndex = scanline[x];
                    // increase count of colors
                    colorCounts[colorIndex]++;
                    // calculate lightness
                    byte lightness = luminance[colorIndex];
                    // if lightness is less then minimum brightness
                    if (lightness < minBrightness)
                        // use this lightness as minimum brightness
                        minBrightness = lightness;
                    // otherwise, if lightness is greater then maximum brightness
                    else if (lightness > maxBrightness)
                        // use this lightness as maximum brightness
                        maxBrightness = lightness;
                }
            }
            // unlock pixels
            pixelManipulator.UnlockPixels();

            image.ClosePixelManipulator(false);

            // calculate threshold lightness
            int thresholdLightness = (int)Math.Floor((minBrightness + maxBrightness + 1) / 2.0);

            // index of selected color
            int selectedColorIndex = 0;
            // count of pixels in selected color
            int selectedColorCount = 0;

            // for each color in image
            for (int i = paletteSize - 1; i >= 0; i--)
            {
                // if color is light and color count more then selected count
                if (luminance[i] >= thresholdLightness &&
                    colorCounts[i] > selectedColorCount)
                {
                    // remember count of pixels in selected color
                    selectedColorCount = colorCounts[i];
                    // remember index of selected color
                    selectedColorIndex = i;
                }
            }

            // convert selected color index to byte type
            backgroundColorIndex = (byte)selectedColorIndex;
            // The method always returns true, even when no light color was used and index 0 is
            // returned by default.
            return true;
        }

        /// <summary>
        /// Gets the background color of grayscale image.
        /// </summary>
        /// <param name="image">Image to be processed.</param>
        /// <param name="backgroundColor">Background color of image.</param>
        /// <returns>
        /// Always <b>true</b>.
        /// </returns>
        private bool GetGrayscaleImageBackgroundColor(VintasoftImage image, out System.Drawing.Color backgroundColor)
        {
            // initialize a grayscale histogram command
            GetHistogramCommand getHistogramCommand = new GetHistogramCommand();
            // The nested histogram shares this command's Results, so its histogram result lands in
            // the same collection before the background result.
            getHistogramCommand.IsNested = true;
            getHistogramCommand.Results = Results;
            // type of command result = grayscale histogram
            getHistogramCommand.HistogramType = HistogramType.Luminosity;
            // execute the command
            getHistogramCommand.ExecuteInPlace(image);
            // calc background color
            int brightnessOfBackground = CalculateBackgroundColorBrightness(
                getHistogramCommand.LuminosityHistogram);

            // calc background color
            backgroundColor = System.Drawing.Color.FromArgb(brightnessOfBackground, brightnessOfBackground, brightnessOfBackground);

            return true;
        }

        /// <summary>
        /// Gets the background color of full-color image.
        /// </summary>
        /// <param name="image">Image to be processed.</param>
        /// <param name="backgroundColor">Background color of image.</param>
        /// <returns>
        /// Always <b>true</b>.
        /// </returns>
        private bool GetRgbImageBackgroundColor(VintasoftImage image, out System.Drawing.Color backgroundColor)
        {
            // initialize a histogram command
            GetHistogramCommand histogramCommand = new GetHistogramCommand();
            histogramCommand.IsNested = true;
            histogramCommand.Results = Results;
            // type of command result = RGB histogram
            histogramCommand.HistogramType = HistogramType.Rgb;
            // execute the command
            histogramCommand.ExecuteInPlace(image);
            // calc background color
            int redBackgorundColorBrightness = CalculateBackgroundColorBrightness(
                histogramCommand.RedChannelHistogram);
            int greenBackgorundColorBrightness = CalculateBackgroundColorBrightness(
                histogramCommand.GreenChannelHistogram);
            int blueBackgorundColorBrightness = CalculateBackgroundColorBrightness(
                histogramCommand.BlueChannelHistogram);

            // calc background color
            backgroundColor = System.Drawing.Color.FromArgb(redBackgorundColorBrightness, greenBackgorundColorBrightness,
                blueBackgorundColorBrightness);

            return true;
        }

        /// <summary>
        /// Calculates the background color brightness.
        /// </summary>
        /// <param name="colorPlaneHistogram">The image histogram, represented as a one-dimensional array.</param>
        /// <returns>
        /// Background color brightness.
        /// </returns>
        private int CalculateBackgroundColorBrightness(int[] colorPlaneHistogram)
        {
            int histogramLength = colorPlaneHistogram.Length;

            // calculate the start and end indexes of color plane histogram
            int startIndex = 0;
            // Both scans assume at least one nonzero bin; an all-zero histogram runs past the
            // array ends.
            while (colorPlaneHistogram[startIndex] == 0)
                startIndex++;

            int endIndex = histogramLength - 1;
            while (colorPlaneHistogram[endIndex] == 0)
                endIndex--;

            // find the average brightness
            int averageBrightness = (int)Math.Floor((startIndex + endIndex + 1) / 2.0);

            int maxCount = 0;
            // Stays 0 only if every bin in the upper range is zero, which cannot happen because
            // endIndex itself is nonzero.
            int backgroundBrightness = 0;

            // estimate the color plane histogram
            for (int i = endIndex; i >= averageBrightness; i--)
            {
                if (colorPlaneHistogram[i] > maxCount)
                {
                    maxCount = colorPlaneHistogram[i];
                    backgroundBrightness = i;
                }
            }
            return backgroundBrightness;
        }

        #endregion

    }
}
