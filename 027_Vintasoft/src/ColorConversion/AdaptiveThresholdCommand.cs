using System;
using System.Drawing;
using System.Collections.ObjectModel;

using Vintasoft.Imaging;
using Vintasoft.Imaging.ImageProcessing;

namespace ColorConversion
{
    /// <summary>
    /// Converts an image to black and white mode using Bradley local threshold algorithm.
    /// </summary>
    class AdaptiveThresholdCommand : ProcessingCommandBase
    {
        #region Fields

        /// <summary>
        /// Selects the set of supported input formats. When true, the output is always BlackWhite.
        /// When false, the output keeps the input format.
        /// </summary>
        bool image16bpp;


        /// <summary>
        /// Controls how three channels are combined into one luminosity. The range 0..765 used
        /// below matches the sum of three 8-bit channels.
        /// </summary>
        LuminanceComputationMode luminanceComputationMode = LuminanceComputationMode.Sum;


        /// <summary>
        /// Start and end offsets are in luminosity units, -765..765. They define the linear
        /// threshold table built in Binarize.
        /// </summary>
        int startLevel;
        int endLevel = -115;


        /// <summary>
        /// Hard limits given as fractions of full luminosity, 0..1. At the defaults, 0 and 1, no
        /// pixel is forced black or white.
        /// </summary>
        double lowerLevel = 0.0;
        double upperLevel = 1.0;

        /// <summary>
        /// Half-size of the averaging window. The window is 2·radius + 1 pixels wide and tall,
        /// clipped to the image.
        /// </summary>
        int radius = 15;

        #endregion



        #region Constructors

        internal AdaptiveThresholdCommand(bool image16bpp)
        {
            this.image16bpp = image16bpp;
        }

        #endregion



        #region Properties

        /// <summary>
        /// Gets name of command.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override string Name
        {
            get { return StringTable.GetAdaptiveThresholdCommandName(); }
        }


        /// <summary>
        /// Gets a list of pixel formats, supported by command.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override ReadOnlyCollection<PixelFormat> SupportedPixelFormats
        {
            get
            {
                if (image16bpp)
                    return GetAllFormats();
                return GetFormatsWithoutBgr16();
            }
        }


        internal LuminanceComputationMode LuminanceMode
        {
            get
            {
                return luminanceComputationMode;
            }
            set
            {
                luminanceComputationMode = value;
            }
        }


        internal int StartLevel
        {
            get
            {
                return startLevel;
            }
            set
            {
                // Out-of-range values are clamped, not rejected.
                if (value < -765)
                    startLevel = -765;
                else if (value > 765)
                    startLevel = 765;
                else
                    startLevel = value;
            }
        }

        internal int EndLevel
        {
            get
            {
                return endLevel;
            }
            set
            {
                if (value < -765)
                    endLevel = -765;
                else if (value > 765)
                    endLevel = 765;
                else
                    endLevel = value;
            }
        }

        internal double LowerLevel
        {
            get
            {
                return lowerLevel;
            }
            set
            {
                if (value < 0)
                    lowerLevel = 0;
                else if (value > 1)
                    lowerLevel = 1;
                else
                    lowerLevel = value;
            }
        }

        internal double UpperLevel
        {
            get
            {
                return upperLevel;
            }
            set
            {
                if (value < 0)
                    upperLevel = 0;
                else if (value > 1)
                    upperLevel = 1;
                else
                    upperLevel = value;
            }
        }

        internal int Radius
        {
            get
            {
                return radius;
            }
            set
            {
                // Clamped to 0..256. A radius of 0 compares each pixel against its own luminosity
                // only.
                if (value < 0)
                    radius = 0;
                else if (value > 256)
                    radius = 256;
                else
                    radius = value;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Returns resulting image pixel format after execution of command with image specified by pixel format.
        /// </summary>
        /// <param name="inputPixelFormat">Specifies pixel format of image for command.</param>
        public override PixelFormat GetOutputPixelFormat(PixelFormat inputPixelFormat)
        {
            if (IsPixelFormatSupported(inputPixelFormat))
            {
                if (!image16bpp)
                    return inputPixelFormat;
                else
                    return PixelFormat.BlackWhite;
            }
            else
                return PixelFormat.Undefined;
        }

        /// <summary>
        /// Creates a new copy of the image processing command with the same parameters.
        /// </summary>
        /// <returns>
        /// A new <see cref="ProcessingCommandBase"/> object that is a copy of the current command.
        /// </returns>
        public override object Clone()
        {
            // CopyTo copies base settings only, so the threshold parameters are copied explicitly
            // after it.
            AdaptiveThresholdCommand command = new AdaptiveThresholdCommand(this.image16bpp);
            CopyTo(command);
            command.LowerLevel = this.LowerLevel;
            command.UpperLevel = this.UpperLevel;
            command.LuminanceMode = this.LuminanceMode;
            command.EndLevel = this.EndLevel;
            command.StartLevel = this.StartLevel;
            command.Radius = this.Radius;
            return command;
        }

        /// <summary>
        /// Converts the image to binary.
        /// </summary>
        /// <param name="sourceImage">The source image.</param>
        /// <param name="processedImage">The processed image.</param>
        /// <returns><b>True</b> if image is converted; otherwise, <b>false</b>.</returns>
        protected override bool ProcessImage(VintasoftImage sourceImage, out VintasoftImage processedImage)
        {
            return ProcessImage(sourceImage, out processedImage, false);
        }

        /// <summary>
        /// Converts the image to binary.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns><b>True</b> if image is converted; otherwise, <b>false</b>.</returns>
        protected override bool ProcessImageInPlace(VintasoftImage image)
        {
            // processed image
            VintasoftImage processedImage;
            if (ProcessImage(image, out processedImage, true))
            {
                // The Indexed1 path may return the source image itself. SetImage is skipped in
                // that case.
                if (image != processedImage)
                    image.SetImage(processedImage);
                return true;
            }
            return false;
        }

        private bool ProcessImage(VintasoftImage sourceImage, out VintasoftImage processedImage, bool inPlace)
        {
            processedImage = null;
            // if source image is in black and white format
            if (sourceImage.PixelFormat == PixelFormat.BlackWhite)
            {
                // raise the warning event
                RaiseProgress(99, false);
                if (!inPlace)
                    processedImage = (VintasoftImage)sourceImage.Clone();
                return false;
            }

            // if source image is indexed 1 bpp
            if (sourceImage.PixelFormat == PixelFormat.Indexed1)
            {
                // convert 1bpp indexed image to 1bpp black and white image
                int[] palette = sourceImage.Palette.GetAsArray();
                // get luminosity of first color in palette
                int firstLuminosity = PaletteGrayscaleConverter.ComputeLuminosity(palette[0], luminanceComputationMode);
                // get luminosity of second color in palette
                int secondLuminosity = PaletteGrayscaleConverter.ComputeLuminosity(palette[1], luminanceComputationMode);

                // raise progress event
                if (!RaiseProgress(99, true))
                {
                    if (!inPlace)
                        processedImage = (VintasoftImage)sourceImage.Clone();
                    return false;
                }

                if (inPlace)
                {
                    // convert image in place
                    processedImage = sourceImage;
                }
                else
                {
                    // convert image to new image
                    processedImage = (VintasoftImage)sourceImage.Clone();
                }

                // The darker entry becomes black and the brighter one white. Equal luminosities
                // give the black-white order.
                if (firstLuminosity <= secondLuminosity)
                {
                    // set black & white palette
                    processedImage.Palette.SetBlackWhite();
                }
                else
                {
                    // set white & black palette
                    processedImage.Palette.SetInvertedBlackWhite();
                }

                // stop execution
                return true;
            }

            // get image size and resolution
            int width = sourceImage.Width;
            int height = sourceImage.Height;


            // resulted image pixel format
            PixelFormat outPixelFormat = (image16bpp) ? PixelFormat.BlackWhite : sourceImage.PixelFormat;

            bool result = false;


            // create destination image
            processedImage = new VintasoftImage(width, height, outPixelFormat);
            processedImage.Resolution = sourceImage.Resolution;

            // choose the source of luminosities
            switch (sourceImage.PixelFormat)
            {
                case PixelFormat.Bgr555:
                case PixelFormat.Bgr565:
                    {
                        // A 16-bit RGB source is converted on a clone to 24-bit before
                        // luminosities are read, so the caller's image is not changed. The clone
                        // is disposed with the using block.
                        using (VintasoftImage bgr555Image = (VintasoftImage)sourceImage.Clone())
                        {
                            // convert source image to 24-bpp RGB
                            ConvertToBgr24Command bgr24Command = new ConvertToBgr24Command();
                            bgr24Command.IsNested = true;
                            bgr24Command.Results = this.Results;
                            bgr24Command.ExecuteInPlace(bgr555Image);

                            using (PaletteGrayscaleConverter imageWrapper = new PaletteGrayscaleConverter(new Rectangle(0, 0, width, height), bgr555Image, processedImage, luminanceComputationMode))
                            {
                                // The luminosity range passed in, 0..765, is the full range of the
                                // threshold table.
                                result = Binarize(width, height, imageWrapper, radius, 0, 765);
                            }
                        }
                        break;
                    }

                default:
                    {
                        using (PaletteGrayscaleConverter imageWrapper = new PaletteGrayscaleConverter(new Rectangle(0, 0, width, height), sourceImage, processedImage, luminanceComputationMode))
                        {
                            result = Binarize(width, height, imageWrapper, radius, 0, 765);
                        }
                        break;
                    }
            }

            // if conversion is canceled
            if (!result)
            {
                // On cancel, the in-place path discards the partly written image.
                if (inPlace)
                {
                    processedImage.Dispose();
                    processedImage = null;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts the image to binary using Bradley method.
        /// </summary>
        private bool Binarize(int width, int height, PaletteGrayscaleConverter imageWrapper, int kernelSize, short minLuminosity, short maxLuminosity)
        {
            bool enableProgressEvent = IsProgressChangedHandled();

            // progress value
            float progress = 10.0f;
            // step to progress
            float progressStep = 90.0f / height;

            // the array, that holds the binarized pixels of a row
            bool[] rowIndicies = new bool[width];

            // kernel height must not be larger than source image height
            int kernelHeight = Math.Min(kernelSize * 2 + 1, height);
            // pixel luminosity data of the rows in kernel
            short[] luminosities = new short[width * kernelHeight];

            // rectangle kernel size
            int kernelWidth2 = Math.Min(kernelSize, width - 1);
            int kernelHeight2 = Math.Min(kernelSize, height - 1);

            int dx;
            int dy;

            // get luminance matrix
            dx = 0;
            // Preloads rows 0..kernelHeight2, which is the window below and including row 0. For
            // example, with radius 15 and height 100, rows 0..15 are loaded, 16 rows in all.
            for (dy = 0; dy <= kernelHeight2; dy++)
            {
                // get row luminosities
                imageWrapper.GetPixelLuminosity(luminosities, dx, width, luminanceComputationMode);
                // go to the next index
                dx += width;
            }

            // index of the current row in the luminosities array
            int rowIndex = 0;

            // calculate relation between range luminosity in source image and luminosity range specified by user 
            short[] t = new short[766];
            // t maps a window average to the luminosity a pixel must reach to be white. With the
            // defaults of 0, -115 and range 765, the slope is about -0.150, so an average of 400
            // gives t = 400 − 60 = 340.
            double tgAngle = (endLevel - startLevel) / (double)(maxLuminosity - minLuminosity);
            double c = startLevel - tgAngle * minLuminosity;
            for (int i = 0; i < 766; i++)
            {
                // get luminosity that corresponds to the current luminosity
                t[i] = (short)(i + Math.Round(tgAngle * i + c));
            }

            // calculate lower and upper luminosity limits
            short limitLow = (short)Math.Round(765.0 * lowerLevel);
            short limitHigh = (short)Math.Round(765.0 * upperLevel);

            // the sum of all luminosities in kernel rectangle of the first pixel in row
            int kernelRectangleTotal = 0;
            // the sum of all luminosities in kernel rectangle of the current pixel
            int currentKernelRectangleTotal;
            // count of columns in kernel rectangle
            int kernelColumnCount = kernelWidth2 + 1;
            // count of rows in kernel rectangle
            int kernelRowCount = kernelHeight2 + 1;

            // array of luminosity sums of columns in kernel rows
            int[] columnTotals = new int[width];

            // columnTotals[x] is the sum of column x over the rows currently inside the vertical
            // window.
            int x;
            int columnTotal;
            for (x = 0; x < width; x++)
            {
                columnTotal = 0;
                dx = x;
                for (dy = 0; dy <= kernelHeight2; dy++)
                {
                    columnTotal += luminosities[dx];
                    dx += width;
                }
                columnTotals[x] = columnTotal;
            }
            // (0 ... kernelSize)
            for (x = 0; x <= kernelWidth2; x++)
            {
                kernelRectangleTotal += columnTotals[x];
            }

            int luminosity;
            // index of the row, that must be removed from kernel
            int topRowIndex = -kernelSize;
            // index of the row, that must be added into kernel
            int bottomRowIndex = kernelSize;
            // for each row in image
            for (int y = 0; y < height; y++)
            {
                // The entering row is added only if it exists and was not preloaded, which is why
                // y = 0 is skipped. Past the bottom edge the window shrinks by one row instead.
                if (bottomRowIndex < height)
                {
                    if (y > 0)
                    {
                        // set luminosities
                        dx = (bottomRowIndex % kernelHeight) * width;
                        imageWrapper.GetPixelLuminosity(luminosities, dx, width, luminanceComputationMode);
                        // increment luminosities (0 ... kernelSize)
                        for (x = 0; x <= kernelWidth2; x++)
                        {
                            luminosity = luminosities[dx + x];
                            kernelRectangleTotal += luminosity;
                            columnTotals[x] += luminosity;
                        }
                        // just increment column luminosities
                        for (x = kernelWidth2 + 1; x < width; x++)
                        {
                            columnTotals[x] += luminosities[dx + x];
                        }
                    }
                }
                else if (topRowIndex >= 0)
                {
                    kernelRowCount--;
                }

                // Each row restarts the horizontal slide from the window total of column 0.
                currentKernelRectangleTotal = kernelRectangleTotal;

                // index of the column, that must be removed from kernel
                int leftColumnIndex = -kernelSize;

                // index of the column, that must be added into kernel
                int rightColumnIndex = kernelSize;

                dx = rowIndex * width;
                // for each column in the row
                for (x = 0; x < width; x++)
                {
                    // Same sliding scheme horizontally. A column enters on the right while it
                    // exists, and the count drops once the right edge is passed.
                    if (rightColumnIndex < width)
                    {
                        if (x > 0)
                        {
                            // a new column is added
                            currentKernelRectangleTotal += columnTotals[rightColumnIndex];
                        }
                    }
                    else if (leftColumnIndex >= 0)
                    {
                        kernelColumnCount--;
                    }

                    // rowIndex equals y % kernelHeight, the ring slot of the current row.
                    short pixelLuminosity = luminosities[dx + x];

                    // set black and white pixels by comparing luminosity with brightness
                    if (pixelLuminosity < limitLow)
                    {
                        rowIndicies[x] = false;
                    }
                    else if (pixelLuminosity > limitHigh)
                    {
                        rowIndicies[x] = true;
                    }
                    else
                    {
                        // calculate kernel rectangle average luminosity
                        int average = currentKernelRectangleTotal / (kernelRowCount * kernelColumnCount);
                        if (pixelLuminosity >= t[average])
                        {
                            rowIndicies[x] = true;
                        }
                        else
                        {
                            rowIndicies[x] = false;
                        }
                    }

                    // The left column is removed only after pixel x is classified, so the total
                    // then matches the window of x + 1. Near the left edge the count grows
                    // instead.
                    if (leftColumnIndex >= 0)
                    {
                        currentKernelRectangleTotal -= columnTotals[leftColumnIndex];
                    }
                    else if (rightColumnIndex < width)
                    {
                        kernelColumnCount++;
                    }

                    // increment column index
                    leftColumnIndex++;

                    // increment right column index
                    rightColumnIndex++;
                }

                // set row in image
                imageWrapper.SetPixelRow(rowIndicies);

                // The leaving row is subtracted after the current row is written, because it was
                // still part of this row's window.
                if (topRowIndex >= 0)
                {
                    // initialize index
                    dx = (topRowIndex % kernelHeight) * width;

                    // decrement row luminosities (0 ... kernelSize)
                    for (x = 0; x <= kernelWidth2; x++)
                    {
                        luminosity = luminosities[dx + x];
                        kernelRectangleTotal -= luminosity;
                        columnTotals[x] -= luminosity;
                    }
                    // just decrement column luminosities
                    for (x = kernelWidth2 + 1; x < width; x++)
                    {
                        columnTotals[x] -= luminosities[dx + x];
                    }
                }
                else if (bottomRowIndex < height)
                {
                    kernelRowCount++;
                }

                // increment row index
                topRowIndex++;

                // increment row index
                bottomRowIndex++;

                // go to the next row in the luminosities array
                if (rowIndex == kernelHeight - 1)
                    rowIndex = 0;
                else
                    rowIndex++;

                // raise progress event
                if (enableProgressEvent)
                {
                    // Cancellation is checked only when progress events are enabled. On cancel,
                    // false is returned with the row loop stopped partway.
                    progress += progressStep;
                    if (!RaiseProgress(progress, true))
                        return false;
                }
            }

            luminosities = null;
            return true;
        }

        #endregion
    }
}
